namespace NetworkAccess
{
    internal static class MonpQvRnk1ukiZ8Xce
    {
        /// <summary>
        /// State of the access to the network licence server, as the server reports it by number;
        /// a failed exchange is the server error the main frame looks for.
        /// </summary>
        internal enum NetworkAccessState { NoAccess, Ok, InterfaceMissing, Failed, Running, NotConnected, AccessDenied, TimeOut, Portable, AsUnknown, AsChecking, AsSucceeded, AsFailed, AsIpCollision, AsIpMultipleAssigned, b03kfzOvKz, ServerError = Failed }

        internal static NetworkAccessState FromInt(int state)
        {
            return (NetworkAccessState)state;
        }
    }
}
