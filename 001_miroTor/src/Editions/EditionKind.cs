namespace Editions
{
    /// <summary>
    /// Kind of licence edition. The two obfuscated names are the ones the proxy settings set
    /// from the server's enable flag: "1" gives the network edition, anything else the local one.
    /// The setup activation asks for the network edition, which it checks at the server, as
    /// Licensed.
    /// </summary>
    internal enum EditionKind { LHaoajxfz0, Network, ZeroConfig, Licensed = Network, uxHOVTaXqH = Network }
}
