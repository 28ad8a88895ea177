namespace Messaging
{
    /// <summary>
    /// Where IMessenger.ShowMessage shows its text: each view names the message box its own way.
    /// </summary>
    internal enum MessageDestination { MessageBox, Default = MessageBox, OK = MessageBox, Screen = MessageBox }
}
