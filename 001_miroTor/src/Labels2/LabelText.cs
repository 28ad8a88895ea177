namespace Labels2
{
    /// <summary>
    /// Names of the two fingerprint sources (connection types): the PC itself (GetTitle) and a
    /// dongle (GetFooter). Each value is the member's own name.
    /// </summary>
    internal static class LabelText
    {
        internal static string GetTitle() { return nameof(GetTitle); }
        internal static string GetFooter() { return nameof(GetFooter); }
    }
}
