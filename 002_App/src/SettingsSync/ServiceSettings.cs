using System;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using FileLogging;
using System.Data;
using System.Net;

using App.Configuration;
using App.Output;
using App.Settings2;
using ComponentState;
using AuthModes;
using Text.Base64.State;

using Notifications;
using RegistryProbes;

using TlsProtocols;

namespace SettingsSync
{
    using Metrics;

    /// <summary>
    /// Holds the licence manager's settings. The constructor sets defaults first and then calls
    /// Load, so stored values replace them.
    /// </summary>
    class ServiceSettings : IMetrics
    {
        
        private INotificationSink notificationSink;
        private ILicenceInfo licenceInfo;



        private ConfigXmlStore configStore;
        private RegistryChecker registryChecker;

        /// <summary>
        /// The snapshots are copies made when the profile was built, so they keep the original
        /// values even after a profile is changed.
        /// </summary>
        internal CodecState ScheduledTimeouts;
        internal CodecState WMEA3BbVmn;
        internal CodecState ClientTimeouts;
        internal CodecState RetryTimeouts;
        internal CodecState SX9ArmsuT2;
        internal CodecState ExtendedTimeouts;


        public IpEndpointSettings ServiceConfig;
        public StateSnapshot NetworkInfo;

        internal double BackoffSeconds;

        internal string DefaultHost;
        internal string ContactEmail;
        internal string Password;

        internal int PrimarySeconds;
        internal int ArchiveSeconds;
        internal int RetryLimit;
        internal int PoolSize;
        internal int WarningDays;

        internal string DefaultLicence;
        internal string CurrentValue;
        internal string PendingValue;
        internal string SelectedValue;

        internal string LabelText;
        internal string Prefix;

        internal string CompanyName;
        internal string Tag;
        internal string dlMAWoalGM;

        internal object Key;
        internal string Token;
        internal string Secret;

        internal object ExpectedTag;
        internal string FirstPart;
        internal string SecondPart;

        public bool IsEnabled;

        private bool isLoaded;
        internal string AssemblyVersion;

        internal bool HasInvalidAddress;
        internal IPAddress ServerAddress;

        internal TlsVersion MinProtocol;
        internal TlsVersion MaxProtocol;
        internal DateTime LastChecked;

        private string GetDefaultAddress()
        {
            return Localization2.ResourceLookup.GetString(64976);
        }

        private string GetDefaultLabel()
        {
            return Localization2.ResourceLookup.GetString(1640);
        }

        private string GetDefaultHostName()
        {
            return Localization2.ResourceLookup.GetString(1158);
        }


        private AuthMode GetDefaultAccessMode()
        {
            return AuthMode.None;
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


        public ServiceSettings(FileLogWriter logger, ILicenceInfo info)
        {
            notificationSink = null;
            licenceInfo = null;


            configStore = null;
            registryChecker = null;

            PrimarySeconds = 300;
            ArchiveSeconds = 1800;

            RetryLimit = 5;
            PoolSize = 11;
            WarningDays = 90;
            
            
            MinProtocol = TlsVersion.ALLTLS;
            MaxProtocol = TlsVersion.ALLTLS;

            notificationSink = logger;
            licenceInfo = info;


            configStore = new ConfigXmlStore(licenceInfo);
            registryChecker = new RegistryChecker(notificationSink);


            // Values in seconds: the third and fourth fields are 2 h (7200), the first follows
            // PrimarySeconds (300).
            RetryTimeouts = new CodecState
            {
                FirstField = PrimarySeconds,
                SecondField = 900,
                ThirdField = 2 * 60 * 60,
                FourthField = 2 * 60 * 60,
                FifthField = 20,
                SixthField = 10,
                SeventhField = 5
            };


            ScheduledTimeouts = new CodecState(RetryTimeouts);


            SX9ArmsuT2 = new CodecState
            {
                FirstField = 0,
                SecondField = 0,
                ThirdField = 10*60,
                FourthField = 2 * 60,
                FifthField = 20,
                SixthField = 10,
                SeventhField = 5
            };

            WMEA3BbVmn = new CodecState(SX9ArmsuT2);


            ExtendedTimeouts = new CodecState
            {
                FirstField = ArchiveSeconds,
                SecondField = 0,
                ThirdField = 10 * 60,
                FourthField = 2 * 60,
                FifthField = 20,
                SixthField = 10,
                SeventhField = 5
            };

            ClientTimeouts = new CodecState(ExtendedTimeouts);


            ServiceConfig = new IpEndpointSettings(logger, licenceInfo);

            NetworkInfo = new StateSnapshot(logger, licenceInfo);

            // Runs before the default server options are set, so the licence folder and files
            // exist when Load reads them.
            EnsureLicenceFiles();

            ServiceConfig.IpAddressRaw = GetDefaultHostName();
            ServiceConfig.PortRaw = GetDefaultAddress();
            ServiceConfig.HostRaw = GetDefaultLabel();
            ServiceConfig.IpVersionRaw = GetDefaultAccessMode();

            BackoffSeconds = GetDefaultBackoffFactor();

            DefaultLicence = Localization2.ResourceLookup.GetString(64990);

            LabelText = "";
            Prefix = "";

            CompanyName = Localization2.ResourceLookup.GetString(1682);
            Tag = "";
            dlMAWoalGM = "";

            DefaultHost = GetDefaultAddress();
            ContactEmail = "";
            Password = "";
            LastChecked = new DateTime();

            IsEnabled = false;
            // Set to true here, but Load replaces it with the registry check result.
            isLoaded = true;

            Key = Localization2.ResourceLookup.GetString(1640);
            Token = "";
            Secret = "";

            ExpectedTag = Localization2.ResourceLookup.GetString(1640);
            FirstPart = "";
            SecondPart = "";

            HasInvalidAddress = false;
            ServerAddress = null;


            Load();
            
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
            if (attributes != null && attributes.Length > 0)

            {
                AssemblyFileVersionAttribute fileVersionAttribute = (AssemblyFileVersionAttribute)attributes[0];

                AssemblyVersion = fileVersionAttribute.Version;

            }

            // A current value equal to the default is cleared and saved, so the default is never
            // stored as a choice.
            if (CurrentValue != null && CurrentValue.Equals(DefaultLicence))
            {
                CurrentValue = "";
                SaveLicence();
            }

            // Must run after Load and the clean-up above, because it uses the final licence
            // values.
            UpdateActiveLicence();

        }

        int IMetrics.GetCounter()
        {
            return PoolSize;
        }

        int IMetrics.GetMaximum()
        {
            return WarningDays;
        }

        double IMetrics.GetAverage()
        {
            return BackoffSeconds;
        }

        TlsVersion IMetrics.GetProtocol()
        {
            return MaxProtocol;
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
                            licenceInfo.SetLicenceKey(licenceInfo.Licences);
                        }
                        catch
                        {

                        }
                    }

                    if (!System.IO.File.Exists(licenceInfo.GetVendor()))
                    {
                        XmlDocument versionDocument = configStore.CreateDocument();
                        versionDocument.Save(licenceInfo.GetVendor());

                        // Each newly created empty file is passed to SetActivationKey right after it
                        // is saved.
                        licenceInfo.SetActivationKey(licenceInfo.GetVendor());
                    }

                    if (!System.IO.File.Exists(licenceInfo.GetSerialNumber()))
                    {
                        XmlDocument editionDocument = configStore.CreateDocument();
                        editionDocument.Save(licenceInfo.GetSerialNumber());

                        licenceInfo.SetActivationKey(licenceInfo.GetSerialNumber());
                    }
                }
                catch
                {

                }

                break;
            }
        }


        /// <summary>
        /// Priority order: pending, then current, then default; a null or empty value falls through
        /// to the next one.
        /// </summary>
        internal void UpdateActiveLicence()
        {
            if (PendingValue is string && PendingValue.Length > 0)
            {
                SelectedValue = PendingValue;
            }
            else if (CurrentValue is string && CurrentValue.Length > 0)
            {
                SelectedValue = CurrentValue;
            }
            else
            {
                SelectedValue = DefaultLicence;
            }
        }

        internal void SetCurrentValue(string licence)
        {
            // Saves only when the value changes, but the selected value is always recomputed.
            if(CurrentValue == null || !CurrentValue.Equals(licence))
            {
                CurrentValue = licence;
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

                if (ExpectedTag.Equals(Localization2.ResourceLookup.GetString(1682)))
                {
                    List<string> contacts = registryChecker.LoadProtectedPair();
                    // Assumes the protected store returns at least two entries; fewer throws, and
                    // that error is silently caught.
                    FirstPart = contacts[0];
                    SecondPart = contacts[1];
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

                if (ExpectedTag.Equals(Localization2.ResourceLookup.GetString(1682)))
                {
                    List<string> contacts = new List<string>();
                    contacts.Add(FirstPart);
                    contacts.Add(SecondPart);
                    registryChecker.SaveProtectedPair(contacts);
                }

                // Runs only when saving succeeds, so HasInvalidAddress reflects the last settings
                // that were saved.
                ParseVersion();
            }
            catch
            {

            }
        }

        internal void ParseVersion()
        {
            HasInvalidAddress = false;
            ServerAddress = null;

            while (true)
            {
                if (ServiceConfig.IpAddress == null)
                {
                    break;
                }

                if (ServiceConfig.IpAddress.Length == 0)
                {
                    break;
                }

                if (ServiceConfig.IpAddress.Equals(GetDefaultHostName()))
                {
                    break;
                }

                string[] separators = new string[] { Localization2.ResourceLookup.GetString(27012) };

                string[] parts = ServiceConfig.IpAddress.Split(separators, StringSplitOptions.None);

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
                    ServerAddress = IPAddress.Parse(ServiceConfig.IpAddress);
                }

                break;
            }
        }
    }
}
