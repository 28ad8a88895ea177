namespace Fleet.Entries
{
    /// <summary>
    /// The proxy record as the service reports it: use flag (Alias), address (Hostname), port
    /// (Region), authentication (Owner), user name (Label), password (Location), web service name
    /// (Comment) and security protocol (Tag).
    /// </summary>
    internal class ConfigRecord
    {
        internal enum ProxyLocationType { PROXY_NONE, HTTP_PROXY, HTTPS_PROXY }
        internal enum ProxySetting { AutoConfigScript, ManualConfigScript }

        internal string Alias = "";
        internal string Hostname = "";
        internal string Region = "";
        internal string Owner = "";
        internal string Label = "";
        internal string Location = "";
        internal string Comment = "";
        internal string Tag = "";

        internal ConfigRecord(Notifications.INotificationSink e, LicensingContracts.ILicenseInfo o)
        {
        }

        internal void CopyFrom(ConfigRecord e)
        {
            Alias = e.Alias;
            Hostname = e.Hostname;
            Region = e.Region;
            Owner = e.Owner;
            Label = e.Label;
            Location = e.Location;
            Comment = e.Comment;
            Tag = e.Tag;
        }

        internal bool IsValidIpv4(string address)
        {
            return Endpoints.NetworkEndpoint.IsValidIpv4Address(address);
        }

        /// <summary>
        /// A proxy port is a whole number from 1 to 65535.
        /// </summary>
        internal bool IsNumber(string port)
        {
            return Endpoints.NetworkEndpoint.IsValidPort(port);
        }
    }
}
