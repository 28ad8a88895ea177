namespace Commands
{
    /// <summary>
    /// Commands a session worker executes and fields it reports.
    /// </summary>
    internal enum CommandKind { ShowFlags, ShowIndex, ShowLimit, ShowLevel, ShowTotal, Remaining, Delay, RemainingTime }
}
