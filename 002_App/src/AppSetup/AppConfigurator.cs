using System;
using System.IO;
using System.Xml;
using Logging;

namespace AppSetup
{
    /// <summary>
    /// The host program's configuration file (its manifest). The two flags that enable the
    /// entry synchronisation are read under names that no file gives, so both stay false.
    /// </summary>
    internal class AppConfigurator
    {
        internal bool IsSyncEnabled;
        internal bool IsEnabled;
        private XmlDocument manifest;
        private ILogger logger;

        internal AppConfigurator(ILogger logger)
        {
            this.logger = logger;
        }

        internal bool HasManifest() => File.Exists(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);

        internal bool Load()
        {
            manifest = new XmlDocument();
            manifest.XmlResolver = null;
            manifest.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            return true;
        }

        internal XmlDocument GetManifest() => manifest;
    }
}
