namespace zjSlDlovX1BdLc7h4tt
{
    /// <summary>
    /// Where IMessenger.ShowMessage shows its text.
    /// </summary>
    internal enum MessageDestination { Default, MessageBox, OK, Screen }
}
