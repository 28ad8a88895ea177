/*
 * Holds one network endpoint's address, port, host and IP version as raw values, with an error
 * message preset from the resource table. Instances can be cloned through the second constructor
 * or CopyFrom, both of which copy field references, and compared with IsEqualTo. Port checking
 * reuses the base-class range rule.
 */
using System;

namespace App.Settings2
{
    internal class IpEndpointSettings : App.Configuration3.XmlConfigBase
    {
        public object IpAddressRaw;
        public object PortRaw;
        public AuthModes.AuthMode IpVersionRaw;

        public object HostRaw;
        public object ErrorMessage;

        /// <summary>
        /// Separate from the base class's CurrentInstance; CurrentAs casts whatever it holds to
        /// this type.
        /// </summary>
        internal static object CurrentInstance3;

        internal string IpAddress
        {
            get
            {
                return (string)this.IpAddressRaw;
            }
        }

        internal string GetHost()
        {
            return (string)this.HostRaw;
        }

        internal AuthModes.AuthMode IpVersion
        {
            get
            {
                return this.IpVersionRaw;
            }
        }

        internal IpEndpointSettings(Logging.ILogger e, App.Output.ILicenceInfo l) : base(e, l)
        {
            EnsureInitialized();
            ErrorMessage = GetResourceString(1640);
        }

        /// <summary>
        /// Takes every endpoint value from l but uses o for the base class, so the copy may point
        /// at a different configuration file than l.
        /// </summary>
        internal IpEndpointSettings(Logging.ILogger e, IpEndpointSettings l, App.Output.ILicenceInfo o) : base(e, o)
        {
            Startup.AppBootstrap.Initialize();
            IpAddressRaw = l.IpAddressRaw;
            PortRaw = l.PortRaw;
            HostRaw = l.HostRaw;
            ErrorMessage = l.ErrorMessage;
            IpVersionRaw = l.IpVersionRaw;
        }

        internal void CopyFrom(IpEndpointSettings e)
        {
            IpAddressRaw = e.IpAddressRaw;
            PortRaw = e.PortRaw;
            HostRaw = e.HostRaw;
            ErrorMessage = e.ErrorMessage;
            IpVersionRaw = e.IpVersionRaw;
        }

        /// <summary>
        /// Compares address, port, host and IP version but not ErrorMessage; a null address, port
        /// or host on this instance makes the result false even when e's value is also null.
        /// </summary>
        internal bool IsEqualTo(IpEndpointSettings e)
        {
            bool result =
                IpAddressRaw != null && AreStringsEqual(IpAddressRaw, e.IpAddressRaw) &&
                PortRaw != null && AreStringsEqual(PortRaw, e.PortRaw) &&
                HostRaw != null && AreStringsEqual(HostRaw, e.HostRaw) &&
                IpVersionRaw.Equals((object)e.IpVersionRaw);
            return result;
        }

        internal bool HasValidPort()
        {
            bool result = IsValidPort((string)PortRaw);
            return result;
        }

        internal static bool IsInstanceNull()
        {
            return CurrentInstance3 == null;
        }

        internal static IpEndpointSettings CurrentAs()
        {
            return (IpEndpointSettings)CurrentInstance3;
        }

        internal static void EnsureInitialized()
        {
            Startup.AppBootstrap.Initialize();
        }

        internal static object GetResourceString(int e)
        {
            return Localization2.ResourceLookup.RVJCSRliqt(e);
        }

        /// <summary>
        /// Casts both arguments to string and throws if e is null; a null l just gives false.
        /// </summary>
        internal static bool AreStringsEqual(object e, object l)
        {
            return ((string)e).Equals((string)l);
        }
    }
}
