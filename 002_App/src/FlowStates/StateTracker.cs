namespace FlowStates
{
    /// <summary>
    /// One requested version range (width, height, depth) and the licence that answers it.
    /// </summary>
    internal class StateTracker
    {
        internal int Width;
        internal int Height;
        internal int Depth;

        internal StateTracker(int width, int height, int depth)
        {
            Width = width;
            Height = height;
            Depth = depth;
        }
    }
}
