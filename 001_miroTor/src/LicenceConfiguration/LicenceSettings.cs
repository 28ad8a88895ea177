using System;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using LicenceConfiguration;
using FileLogging;
using System.Data;
using XmlSettingsStore;
using System.Net;

using LicensingContracts;
using Fleet.Endpoints;
using Fleet.Profiles;
using Counters;

using Notifications;
using RegistryProbes;

using Security;

namespace LicenceConfiguration
{
    using Metrics;

    /// <summary>
    /// Holds the licence manager's settings. The constructor sets defaults first and then calls
    /// Load, so stored values replace them.
    /// </summary>
    class LicenceSettings : IMetricsSource
    {
        
        private INotificationSink notificationSink;
        private ILicenseInfo licenceInfo;



        private XmlConfigStore configStore;
        private RegistryChecker registryChecker;

        /// <summary>
        /// The snapshots are copies made when the profile was built, so they keep the original
        /// values even after a profile is changed.
        /// </summary>
        internal Metrics2 PrimaryTimeoutsSnapshot;
        internal Metrics2 FallbackTimeoutsSnapshot;
        internal Metrics2 ArchiveTimeoutsSnapshot;
        internal Metrics2 PrimaryTimeouts;
        internal Metrics2 FallbackTimeouts;
        internal Metrics2 ArchiveTimeouts;


        public NetworkEndpoint ServerOptions;
        public ProfileConfig NetworkInfo;

        internal double BackoffFactor;

        internal string DefaultHost;
        internal string ContactEmail;
        internal string ContactName;

        internal int PrimarySeconds;
        internal int ArchiveSeconds;
        internal int RetryLimit;
        internal int GraceDays;
        internal int WarningDays;

        internal string DefaultLicence;
        internal string CustomLicence;
        internal string OverrideLicence;
        internal string ActiveLicence;

        internal string UserName;
        internal string Password;

        internal string ProxyMode;
        internal string ProxyUser;
        internal string ProxyPassword;

        internal string ProductName;
        internal string CompanyName;
        internal string CompanyAddress;

        internal string RegistryPath;
        internal string PrimaryContact;
        internal string SecondaryContact;

        public bool IsActivated;

        private bool isLoaded;
        internal string Version;

        internal bool HasInvalidAddress;
        internal IPAddress ServerAddress;

        internal SslProtocol ProxySecurity;
        internal SslProtocol ServerSecurity;
        internal DateTime ExpiryDate;

        private string GetDefaultAddress()
        {
            return ResourceStrings.StringTable.GetString(64976);
        }

        private string GetDefaultLabel()
        {
            return ResourceStrings.StringTable.GetString(21834);
        }

        private string GetDefaultHostName()
        {
            return ResourceStrings.StringTable.GetString(1158);
        }


        private AccessMode GetDefaultAccessMode()
        {
            return AccessMode.None;
        }

        private double GetDefaultBackoffFactor()
        {
            return 7;
        }

        internal bool GetIsLoaded()
        {
            return isLoaded;
        }

        internal void SetIsLoaded(bool loaded)
        {
            isLoaded = loaded;
        }


        public LicenceSettings(FileLogger logger, ILicenseInfo info)
        {
            notificationSink = null;
            licenceInfo = null;


            configStore = null;
            registryChecker = null;

            PrimarySeconds = 300;
            ArchiveSeconds = 1800;

            RetryLimit = 5;
            GraceDays = 11;
            WarningDays = 90;
            
            
            ProxySecurity = SslProtocol.ALLTLS;
            ServerSecurity = SslProtocol.ALLTLS;

            notificationSink = logger;
            licenceInfo = info;


            configStore = new XmlConfigStore(licenceInfo, notificationSink);
            registryChecker = new RegistryChecker(notificationSink);


            // Values in seconds: Right and Bottom are 2 h (7200), Left follows PrimarySeconds
            // (300).
            PrimaryTimeouts = new Metrics2
            {
                Left = PrimarySeconds,
                Top = 900,
                Right = 2 * 60 * 60,
                Bottom = 2 * 60 * 60,
                Width = 20,
                Height = 10,
                Spacing = 5
            };


            PrimaryTimeoutsSnapshot = new Metrics2(PrimaryTimeouts);


            FallbackTimeouts = new Metrics2
            {
                Left = 0,
                Top = 0,
                Right = 10*60,
                Bottom = 2 * 60,
                Width = 20,
                Height = 10,
                Spacing = 5
            };

            FallbackTimeoutsSnapshot = new Metrics2(FallbackTimeouts);


            ArchiveTimeouts = new Metrics2
            {
                Left = ArchiveSeconds,
                Top = 0,
                Right = 10 * 60,
                Bottom = 2 * 60,
                Width = 20,
                Height = 10,
                Spacing = 5
            };

            ArchiveTimeoutsSnapshot = new Metrics2(ArchiveTimeouts);


            ServerOptions = new NetworkEndpoint(notificationSink,  licenceInfo);

            NetworkInfo = new ProfileConfig(notificationSink, licenceInfo);

            // Runs before the default server options are set, so the licence folder and files
            // exist when Load reads them.
            EnsureLicenceFiles();

            ServerOptions.HostName = GetDefaultHostName();
            ServerOptions.Address = GetDefaultAddress();
            ServerOptions.Label = GetDefaultLabel();
            ServerOptions.Enabled = GetDefaultAccessMode();

            BackoffFactor = GetDefaultBackoffFactor();

            DefaultLicence = ResourceStrings.StringTable.GetString(64990);

            UserName = "";
            Password = "";

            ProxyMode = ResourceStrings.StringTable.GetString(21840);
            ProxyUser = "";
            ProxyPassword = "";

            DefaultHost = GetDefaultAddress();
            ContactEmail = "";
            ContactName = "";
            ExpiryDate = new DateTime();

            IsActivated = false;
            // Set to true here, but Load replaces it with the registry check result.
            isLoaded = true;

            ProductName = ResourceStrings.StringTable.GetString(21834);
            CompanyName = "";
            CompanyAddress = "";

            RegistryPath = ResourceStrings.StringTable.GetString(21834);
            PrimaryContact = "";
            SecondaryContact = "";

            HasInvalidAddress = false;
            ServerAddress = null;


            Load();
            
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
            if (attributes != null && attributes.Length > 0)

            {
                AssemblyFileVersionAttribute fileVersionAttribute = (AssemblyFileVersionAttribute)attributes[0];

                Version = fileVersionAttribute.Version;

            }

            // A custom licence equal to the default is cleared and saved, so the default is never
            // stored as a custom choice.
            if (CustomLicence != null && CustomLicence.Equals(DefaultLicence))
            {
                CustomLicence = "";
                SaveLicence();
            }

            // Must run after Load and the clean-up above, because it uses the final licence
            // values.
            UpdateActiveLicence();

        }

        int IMetricsSource.GetLevel()
        {
            return GraceDays;
        }

        int IMetricsSource.GetSeverity()
        {
            return WarningDays;
        }

        double IMetricsSource.GetRatio()
        {
            return BackoffFactor;
        }

        SslProtocol IMetricsSource.GetProtocol()
        {
            return ServerSecurity;
        }


        internal void EnsureLicenceFiles()
        {
            // This loop runs at most once; the break statements only let the checks end early. Any
            // error while creating the folder or files is ignored, so later loads may find
            // nothing.
            while (true)
            {
                if (System.IO.Directory.Exists(licenceInfo.Licences))
                {

                    break;
                }

                try
                {
                    if (!System.IO.Directory.Exists(licenceInfo.Licences))
                    {
                        try
                        {
                            System.IO.Directory.CreateDirectory(licenceInfo.Licences);
                            licenceInfo.SetOwner(licenceInfo.Licences);
                        }
                        catch
                        {

                        }
                    }

                    if (!System.IO.File.Exists(licenceInfo.GetVersion()))
                    {
                        XmlDocument versionDocument = configStore.CreateEmptyDocument();
                        versionDocument.Save(licenceInfo.GetVersion());

                        // Each newly created empty file is passed to SetLicenceKey right after it
                        // is saved.
                        licenceInfo.SetLicenceKey(licenceInfo.GetVersion());
                    }

                    if (!System.IO.File.Exists(licenceInfo.GetEdition()))
                    {
                        XmlDocument editionDocument = configStore.CreateEmptyDocument();
                        editionDocument.Save(licenceInfo.GetEdition());

                        licenceInfo.SetLicenceKey(licenceInfo.GetEdition());
                    }
                }
                catch
                {

                }

                break;
            }
        }


        /// <summary>
        /// Priority order: override, then custom, then default; a null or empty value falls through
        /// to the next one.
        /// </summary>
        internal void UpdateActiveLicence()
        {
            if (OverrideLicence is string && OverrideLicence.Length > 0)
            {
                ActiveLicence = OverrideLicence;
            }
            else if (CustomLicence is string && CustomLicence.Length > 0)
            {
                ActiveLicence = CustomLicence;
            }
            else
            {
                ActiveLicence = DefaultLicence;
            }
        }

        internal void SetCustomLicence(string licence)
        {
            // Saves only when the value changes, but the active licence is always recomputed.
            if(CustomLicence == null || !CustomLicence.Equals(licence))
            {
                CustomLicence = licence;
                SaveLicence();
            }
            UpdateActiveLicence();
        }


        /// <summary>
        /// All errors are swallowed, so a failed load keeps the constructor's defaults.
        /// </summary>
        internal void Load()
        {
            try
            {
                configStore.Load(this);

                if (RegistryPath.Equals(ResourceStrings.StringTable.GetString(21840)))
                {
                    List<string> contacts = registryChecker.LoadProtectedPair();
                    // Assumes the protected store returns at least two entries; fewer throws, and
                    // that error is silently caught.
                    PrimaryContact = contacts[0];
                    SecondaryContact = contacts[1];
                }

                SetIsLoaded(registryChecker.IsAbsentAcrossViews());
            }
            catch
            {

            }

        }

        internal void SaveLicence()
        {
            try
            {
                configStore.SaveSettings(this);

                if (RegistryPath.Equals(ResourceStrings.StringTable.GetString(21840)))
                {
                    List<string> contacts = new List<string>();
                    contacts.Add(PrimaryContact);
                    contacts.Add(SecondaryContact);
                    registryChecker.SaveProtectedPair(contacts);
                }

                // Runs only when saving succeeds, so HasInvalidAddress reflects the last settings
                // that were saved.
                ValidateServerAddress();
            }
            catch
            {

            }
        }

        internal void ValidateServerAddress()
        {
            HasInvalidAddress = false;
            ServerAddress = null;

            while (true)
            {
                if (ServerOptions.HostName == null)
                {
                    break;
                }

                if (ServerOptions.HostName.Length == 0)
                {
                    break;
                }

                if (ServerOptions.HostName.Equals(GetDefaultHostName()))
                {
                    break;
                }

                string[] separators = new string[] { ResourceStrings.StringTable.GetString(28238) };

                string[] parts = ServerOptions.HostName.Split(separators, StringSplitOptions.None);

                if (parts.Length != 4)
                {
                    HasInvalidAddress = true;
                    break;
                }


                for (int index = 0; index < parts.Length && !HasInvalidAddress; index++)
                {
                    int octet = 0;
                    // int.TryParse accepts a leading sign and surrounding white space, so parts
                    // such as "+1" pass this check.
                    if (int.TryParse(parts[index], out octet))
                    {
                        if (octet < 0 || octet > 255)
                        {
                            HasInvalidAddress = true;
                        }
                    }
                    else
                    {
                        HasInvalidAddress = true;
                    }
                }

                if (!HasInvalidAddress)
                {
                    // IPAddress.Parse can still reject text that passed the loop above (for
                    // example a part with spaces); the exception is caught by SaveLicence.
                    ServerAddress = IPAddress.Parse(ServerOptions.HostName);
                }

                break;
            }
        }
    }
}
