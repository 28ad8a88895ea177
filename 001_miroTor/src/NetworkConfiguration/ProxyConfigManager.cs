namespace NetworkConfiguration
{
    /// <summary>
    /// Holds the licence server endpoint and proxy record last read from the service, plus the
    /// theme and activation state, and the time of the last successful read.
    /// </summary>
    internal class ProxyConfigManager
    {
        private Notifications.INotificationSink loadutui;
        private LicensingContracts.ILicenseInfo settingfile;
        private Theme.AppTheme online;
        private Activation.ActivationState networkcfg;
        private Fleet.Endpoints.NetworkEndpoint ipportena;
        private Fleet.Entries.ConfigRecord proxycfg;

        private System.DateTime dateTimeLM2;

        internal Theme.AppTheme GetThemeSettings()
        {
            return online;
        }

        internal Activation.ActivationState GetServiceSettings()
        {
            return networkcfg;
        }

        internal Fleet.Endpoints.NetworkEndpoint GetServerConfig()
        {
            return ipportena;
        }

        internal Fleet.Entries.ConfigRecord GetProxyConfig()
        {
            return proxycfg;
        }

        internal System.DateTime GetLastUpdated()
        {
            return dateTimeLM2;
        }

        internal void SetLastUpdated(System.DateTime e)
        {
            dateTimeLM2 = e;
        }

        // Other names the views use for the accessors above.
        internal Theme.AppTheme GetStyle() { return GetThemeSettings(); }
        internal Theme.AppTheme GetTheme() { return GetThemeSettings(); }
        internal Theme.AppTheme GetScreenBase() { return GetThemeSettings(); }
        internal Theme.AppTheme getColorSecond() { return GetThemeSettings(); }
        internal Theme.AppTheme GetDesign() { return GetThemeSettings(); }
        internal Theme.AppTheme GetWorkingParameters() { return GetThemeSettings(); }
        internal Theme.AppTheme GetColorScheme() { return GetThemeSettings(); }
        internal Activation.ActivationState GetActivationState() { return GetServiceSettings(); }
        internal Fleet.Entries.ConfigRecord GetProxyParam() { return GetProxyConfig(); }

        /// <summary>
        /// Both fields are cleared first and then assigned, so they carry the given sink and
        /// licence info before the endpoint and proxy record are built from them.
        /// </summary>
        public ProxyConfigManager(Notifications.INotificationSink e, LicensingContracts.ILicenseInfo o)
        {
            this.loadutui = null;
            this.settingfile = null;

            this.loadutui = e;
            this.settingfile = o;

            // Tick zero stands for "never loaded" until LoadNetworkConfig sets the current time.
            dateTimeLM2 = new System.DateTime(0);
            online = new Theme.AppTheme();
            networkcfg = new Activation.ActivationState();
            ipportena = new Fleet.Endpoints.NetworkEndpoint(loadutui, settingfile);
            proxycfg = new Fleet.Entries.ConfigRecord(loadutui, settingfile);
        }

        /// <summary>
        /// Asks the service for the network configuration and refreshes the server endpoint and
        /// proxy record from the reply.
        /// </summary>
        internal void LoadNetworkConfig()
        {
            LicenceXml.LicenceXmlBuilder hx = new LicenceXml.LicenceXmlBuilder(loadutui);
            System.Xml.XmlDocument xml = hx.CreateLicenceRequest(LicensingCore.LicenseSettings.FctGetNetCfg);
            System.Xml.XmlDocument ret = Launcher.Startup2.GetSoapClient().Call(xml);

            // If the reply lacks this node, root is null: the endpoint keeps its defaults, and
            // each proxy read below throws and is swallowed, so the proxy record stays unchanged.
            System.Xml.XmlNode root = ret.DocumentElement.SelectSingleNode(LicensingCore.LicenseSettings.EndPoint());

            Fleet.Endpoints.NetworkEndpoint endpoint = new Fleet.Endpoints.NetworkEndpoint(loadutui, settingfile);
            if (root != null)
            {
                // Each attribute is read in its own try so a missing attribute leaves only that
                // field at its previous value.
                try
                {
                    endpoint.HostName = root.Attributes[LicensingCore.LicenseSettings.SvrIP].Value;
                }
                catch
                {
                }
                try
                {
                    endpoint.Address = root.Attributes[LicensingCore.LicenseSettings.SvrPort].Value;
                }
                catch
                {
                }
                try
                {
                    endpoint.Label = root.Attributes[LicensingCore.LicenseSettings.SvrEna].Value;
                }
                catch
                {
                }
                try
                {
                    // The guard tests SvrIP while the value read is SvrIpVersion; if SvrIpVersion
                    // is absent the read throws and Enabled keeps its default.
                    string version = (root.Attributes[LicensingCore.LicenseSettings.SvrIP] != null) ? (root.Attributes[LicensingCore.LicenseSettings.SvrIpVersion].Value) : ("");
                    // Enabled becomes access mode 1 only when the version text matches the string
                    // table entry, otherwise 0.
                    endpoint.Enabled = (AccessModes.AccessMode)((version == ResourceStrings.StringTable.Cjvtf0fWIq(29498)) ? (1) : (0));
                }
                catch
                {
                }
            }


            // A change of server invalidates the licence state, so the cached state XML is dropped
            // and the access state and licence type are reset before the new endpoint is stored.
            if (ipportena.IsSameAs(endpoint) == false)
            {
                Launcher.Startup2.GetProductManager().GetStatusIndicator().SetStateXml(null);
                Launcher.Startup2.GetProductManager().GetStatusIndicator().SetAccessState(NetworkAccess.MonpQvRnk1ukiZ8Xce.NetworkAccessState.b03kfzOvKz);
                // The licence type after reset depends on the server's Label value.
                if (endpoint.Label.Equals(ResourceStrings.StringTable.Cjvtf0fWIq(21840)))
                {
                    Launcher.Startup2.GetProductManager().GetStatusIndicator().SetLicenseType(Editions.EditionKind.uxHOVTaXqH);
                }
                else
                {
                    Launcher.Startup2.GetProductManager().GetStatusIndicator().SetLicenseType(Editions.EditionKind.LHaoajxfz0);
                }
            }

            // Copied after the comparison so the check above sees the old endpoint.
            ipportena.CopyFrom(endpoint);

            try
            {
                proxycfg.Alias = root.Attributes[LicensingCore.LicenseSettings.ProxyUse].Value;
            }
            catch
            {
            }
            try
            {
                proxycfg.Hostname = root.Attributes[LicensingCore.LicenseSettings.ProxyAddress].Value;
            }
            catch
            {
            }
            try
            {
                proxycfg.Region = root.Attributes[LicensingCore.LicenseSettings.ProxyPort].Value;
            }
            catch
            {
            }
            try
            {
                proxycfg.Owner = root.Attributes[LicensingCore.LicenseSettings.ProxyAuth].Value;
            }
            catch
            {
            }
            try
            {
                proxycfg.Label = root.Attributes[LicensingCore.LicenseSettings.ProxyUserName].Value;
            }
            catch
            {
            }
            try
            {
                proxycfg.Location = root.Attributes[LicensingCore.LicenseSettings.ProxyUserPwd].Value;
            }
            catch
            {
            }
            try
            {
                proxycfg.Comment = root.Attributes[LicensingCore.LicenseSettings.WebServiceName].Value;
            }
            catch
            {
            }
            try
            {
                proxycfg.Tag = root.Attributes[LicensingCore.LicenseSettings.SecProtocol].Value;
            }
            catch
            {
            }

            // Stamped even when fields failed to parse, since every read failure is swallowed.
            dateTimeLM2 = System.DateTime.Now;
        }

        /// <summary>
        /// Sends server settings; with a null argument the current endpoint's values are resent.
        /// </summary>
        internal void SaveServerConfig(Fleet.Endpoints.NetworkEndpoint e)
        {
            string sip, sport, ena, version;
            if (e == null)
            {
                sip = ipportena.HostName;
                sport = ipportena.Address;
                ena = ipportena.Label;
                // Access mode LN8oRbTd3y maps to the first version string, any other mode to the
                // second, mirroring the read in LoadNetworkConfig.
                version = ((ipportena.Enabled == AccessModes.AccessMode.LN8oRbTd3y) ? (ResourceStrings.StringTable.Cjvtf0fWIq(29498)) : (ResourceStrings.StringTable.Cjvtf0fWIq(29510)));
            }
            else
            {
                sip = e.HostName;
                sport = e.Address;
                ena = e.Label;
                version = ((e.Enabled == AccessModes.AccessMode.LN8oRbTd3y) ? (ResourceStrings.StringTable.Cjvtf0fWIq(29498)) : (ResourceStrings.StringTable.Cjvtf0fWIq(29510)));
            }

            LicenceXml.LicenceXmlBuilder hx = new LicenceXml.LicenceXmlBuilder(loadutui);
            System.Xml.XmlDocument xml = hx.CreateLicenceRequest(LicensingCore.LicenseSettings.FctSetNetCfg);

            System.Xml.XmlNode root = xml.DocumentElement.SelectSingleNode(LicensingCore.LicenseSettings.EndPoint());
            hx.SetAttribute(root, LicensingCore.LicenseSettings.SvrIP, sip);
            hx.SetAttribute(root, LicensingCore.LicenseSettings.SvrPort, sport);
            hx.SetAttribute(root, LicensingCore.LicenseSettings.SvrEna, ena);
            hx.SetAttribute(root, LicensingCore.LicenseSettings.SvrIpVersion, version);

            System.Xml.XmlDocument ret = Launcher.Startup2.GetSoapClient().Call(xml);

            // Reloads so the held endpoint reflects what the service now reports, and triggers the
            // licence reset if the server changed.
            LoadNetworkConfig();
        }

        /// <summary>
        /// Sends proxy settings. Precondition: e and its Alias, Owner and Tag are non-null, as
        /// their Length is read.
        /// </summary>
        internal void SaveProxyConfig(Fleet.Entries.ConfigRecord e)
        {
            // An empty use flag, auth value or protocol keeps the value loaded last; the other
            // fields are sent as given, even if empty.
            string proxyflag = (e.Alias.Length == 0) ? proxycfg.Alias : e.Alias;
            string proxyaddr = e.Hostname;
            string proxyport = e.Region;
            string proxyauth = (e.Owner.Length == 0) ? proxycfg.Owner : e.Owner;
            string proxyUser = e.Label;
            string proxyUserPwd = e.Location;
            string proxySecProtocol = (e.Tag.Length == 0) ? proxycfg.Tag : e.Tag;

            LicenceXml.LicenceXmlBuilder hx = new LicenceXml.LicenceXmlBuilder(loadutui);
            System.Xml.XmlDocument xml = hx.CreateLicenceRequest(LicensingCore.LicenseSettings.FctSetNetCfg);

            System.Xml.XmlNode root = xml.DocumentElement.SelectSingleNode(LicensingCore.LicenseSettings.EndPoint());
            hx.SetAttribute(root, LicensingCore.LicenseSettings.ProxyUse, proxyflag);
            hx.SetAttribute(root, LicensingCore.LicenseSettings.ProxyAddress, proxyaddr);
            hx.SetAttribute(root, LicensingCore.LicenseSettings.ProxyPort, proxyport);
            hx.SetAttribute(root, LicensingCore.LicenseSettings.ProxyAuth, proxyauth);
            hx.SetAttribute(root, LicensingCore.LicenseSettings.ProxyUserName, proxyUser);
            hx.SetAttribute(root, LicensingCore.LicenseSettings.ProxyUserPwd, proxyUserPwd);
            hx.SetAttribute(root, LicensingCore.LicenseSettings.SecProtocol, proxySecProtocol);

            System.Xml.XmlDocument ret = Launcher.Startup2.GetSoapClient().Call(xml);

            // Reloads so the held proxy record reflects the stored values.
            LoadNetworkConfig();
        }
    }
}
