namespace FlowStates
{
    /// <summary>
    /// One requested version range (width, height, depth) and the licence that answers it.
    /// </summary>
    internal partial class StateTracker
    {
        internal int Width;
        internal int Height;
        internal int Depth;
        internal object m_Name;
        internal object Payload;
        internal int Marker;
        internal int Counter;
        internal int Offset;
        internal int Revision;
        internal object Owner;
        internal object Context;
        internal System.DateTime CreatedAt;

        internal StateTracker(int width, int height, int depth)
        {
            Width = width;
            Height = height;
            Depth = depth;
            m_Name = "";
        }
    }
}
