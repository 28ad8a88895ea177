namespace StateMachines
{
    /// <summary>The outcome of an exchange with the network licence server, and its access state.</summary>
    internal static class TransitionTable
    {
        internal enum State2 { None, Completed, Failed, Refused }

        internal static int RunStateMachine(State2 state)
        {
            return (int)state;
        }
    }
}
