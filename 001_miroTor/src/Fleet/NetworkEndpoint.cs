namespace Fleet.Endpoints
{
    /// <summary>
    /// The licence server endpoint as the service reports it: server name or address, port, the
    /// use flag and the access mode.
    /// </summary>
    internal class NetworkEndpoint
    {
        internal string HostName = "";
        internal string Address = "";
        internal string Label = "";
        internal AccessModes.AccessMode Enabled = AccessModes.AccessMode.Disable;

        // The server name, under the names the main frame and the catalog read it.
        internal string bLs21Q3ALM { get { return HostName; } }
        internal string IP { get { return HostName; } }

        internal NetworkEndpoint(Notifications.INotificationSink e, LicensingContracts.ILicenseInfo o)
        {
        }

        internal NetworkEndpoint(Notifications.INotificationSink e, NetworkEndpoint l, LicensingContracts.ILicenseInfo o) : this(e, o)
        {
            CopyFrom(l);
        }

        internal void CopyFrom(NetworkEndpoint e)
        {
            HostName = e.HostName;
            Address = e.Address;
            Label = e.Label;
            Enabled = e.Enabled;
        }

        /// <summary>
        /// A server is named and its port is a whole number from 1 to 65535.
        /// </summary>
        internal bool IsAddressValid()
        {
            return HostName.Length > 0 && IsValidPort(Address);
        }

        internal static bool IsValidPort(string port)
        {
            int value;
            return int.TryParse(port, out value) && value >= 1 && value <= 65535;
        }

        /// <summary>
        /// Four dotted decimal parts, each from 0 to 255.
        /// </summary>
        internal static bool IsValidIpv4Address(string address)
        {
            System.Net.IPAddress parsed;
            return address != null && address.Split('.').Length == 4 && System.Net.IPAddress.TryParse(address, out parsed) && parsed.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork;
        }

        internal bool IsSameAs(NetworkEndpoint e)
        {
            return HostName == e.HostName && Address == e.Address && Label == e.Label && Enabled == e.Enabled;
        }
    }
}
