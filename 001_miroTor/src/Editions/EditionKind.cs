namespace FEPbZ41XaZVPgduys1
{
    /// <summary>
    /// Kind of licence edition. The two obfuscated names are the ones the proxy settings set
    /// from the server's enable flag: "1" gives the network edition, anything else the licensed one.
    /// </summary>
    internal enum EditionKind { Licensed, Network, ZeroConfig, LHaoajxfz0 = Licensed, uxHOVTaXqH = Network }
}
