namespace AuthModes
{
    /// <summary>
    /// The IP version of the licence server endpoint: the settings file stores it as a flag
    /// (Enabled for IPv6), the network configuration command by version.
    /// </summary>
    internal enum AuthMode { None, Enabled, IPv4 = None, IPv6 = Enabled }
}
