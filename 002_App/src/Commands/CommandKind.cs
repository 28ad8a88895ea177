namespace Commands
{
    /// <summary>
    /// Commands a session worker executes and the steps of its notice; RemainingTime and
    /// Remaining name the one step that lasts the clock's remaining time.
    /// </summary>
    internal enum CommandKind { ShowFlags, ShowIndex, ShowLimit, ShowLevel, ShowTotal, Remaining, Delay, RemainingTime = Remaining }
}
