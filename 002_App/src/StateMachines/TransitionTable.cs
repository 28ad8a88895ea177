namespace StateMachines
{
    /// <summary>
    /// The outcome of an exchange with the network licence server, and its access state: each
    /// outcome has the number miroTor reads as its NetworkAccessState (NoAccess, Ok, Failed,
    /// AccessDenied).
    /// </summary>
    internal static class TransitionTable
    {
        internal enum State2 { None = 0, Completed = 1, Failed = 3, Refused = 6 }

        internal static int RunStateMachine(State2 state)
        {
            return (int)state;
        }
    }
}
