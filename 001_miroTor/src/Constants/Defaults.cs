namespace Constants
{
    internal static class Defaults
    {
        /// <summary>
        /// Upper bound for the licence count an activation file may request. The code names the
        /// bound but not its value; 99 is this project's choice.
        /// </summary>
        internal const int DefaultDepth = 99;
    }
}
