using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Xml;
using App.Configuration;
using App.Output;
using App.Settings2;
using DFBb7h5tWVSdaaNEPmU;
using FileLogging;
using Localization2;
using Metrics;
using RegistryProbes;
using Text.Base64.State;
using TlsProtocols;

namespace SettingsSync
{
    /// <summary>
    /// The library's settings: the licence server endpoint, the proxy, the web service and the
    /// timeout profiles. The constructor sets defaults first and then calls Load, so stored values
    /// replace them.
    /// </summary>
    internal class ServiceSettings : IMetrics
    {
        private FileLogWriter logger;
        private ILicenceInfo licenceInfo;
        private ConfigXmlStore configStore;
        private RegistryChecker registryChecker;

        /// <summary>
        /// Each pair holds the values read from the file and the limits they are kept within.
        /// </summary>
        internal CodecState ScheduledTimeouts;
        internal CodecState RetryTimeouts;
        internal CodecState WMEA3BbVmn;
        internal CodecState SX9ArmsuT2;
        internal CodecState ClientTimeouts;
        internal CodecState ExtendedTimeouts;

        internal IpEndpointSettings ServiceConfig;

        internal double BackoffSeconds;
        internal string Password;
        internal int PoolSize;
        internal int WarningDays;

        internal string DefaultValue;
        internal string CurrentValue;
        internal string PendingValue;
        internal string SelectedValue;

        internal string LabelText;
        internal string Prefix;
        internal string CompanyName;
        internal string Tag;
        internal string dlMAWoalGM;

        /// <summary>
        /// Proxy mode, address, port and authentication; the proxy user and password (FirstPart,
        /// SecondPart) are kept in the protected registry store when authentication is on.
        /// </summary>
        internal object Key;
        internal string Token;
        internal string Secret;
        internal object ExpectedTag;
        internal string FirstPart;
        internal string SecondPart;

        internal bool IsEnabled;
        private bool isLoaded;
        internal string AssemblyVersion;

        internal bool HasInvalidAddress;
        internal IPAddress ServerAddress;

        internal TlsVersion MinProtocol;
        internal TlsVersion MaxProtocol;
        internal DateTime LastChecked;

        internal ServiceSettings(FileLogWriter logger, ILicenceInfo info)
        {
            PoolSize = 11;
            WarningDays = 90;
            MinProtocol = TlsVersion.ALLTLS;
            MaxProtocol = TlsVersion.ALLTLS;

            this.logger = logger;
            licenceInfo = info;
            configStore = new ConfigXmlStore(licenceInfo);
            registryChecker = new RegistryChecker(logger);

            // Values in seconds: the third and fourth are 2 h (7200).
            RetryTimeouts = Profile(300, 900, 2 * 60 * 60, 2 * 60 * 60);
            ScheduledTimeouts = new CodecState(RetryTimeouts);
            SX9ArmsuT2 = Profile(0, 0, 10 * 60, 2 * 60);
            WMEA3BbVmn = new CodecState(SX9ArmsuT2);
            ExtendedTimeouts = Profile(1800, 0, 10 * 60, 2 * 60);
            ClientTimeouts = new CodecState(ExtendedTimeouts);

            ServiceConfig = new IpEndpointSettings(logger, licenceInfo);

            // Runs before the endpoint defaults are set, so the licence folder and files exist
            // when Load reads them.
            EnsureLicenceFiles();

            ServiceConfig.IpAddressRaw = ResourceLookup.GetString(1158);
            ServiceConfig.PortRaw = ResourceLookup.GetString(64976);
            ServiceConfig.HostRaw = ResourceLookup.GetString(1640);
            ServiceConfig.IpVersionRaw = AuthMode.None;

            BackoffSeconds = 7;
            DefaultValue = ResourceLookup.GetString(64990);
            LabelText = "";
            Prefix = "";
            CompanyName = ResourceLookup.GetString(1682);
            Tag = "";
            dlMAWoalGM = "";
            Password = "";
            LastChecked = new DateTime();
            IsEnabled = false;
            // Set to true here, but Load replaces it with the registry check result.
            isLoaded = true;
            Key = ResourceLookup.GetString(1640);
            Token = "";
            Secret = "";
            ExpectedTag = ResourceLookup.GetString(1640);
            FirstPart = "";
            SecondPart = "";
            HasInvalidAddress = false;
            ServerAddress = null;

            Load();

            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
            if (attributes != null && attributes.Length > 0)
            {
                AssemblyVersion = ((AssemblyFileVersionAttribute)attributes[0]).Version;
            }

            // A current value equal to the default is cleared and saved, so the default is never
            // stored as a choice.
            if (CurrentValue != null && CurrentValue.Equals(DefaultValue))
            {
                CurrentValue = "";
                Save();
            }
            UpdateSelectedValue();
        }

        private static CodecState Profile(int first, int second, int third, int fourth)
        {
            return new CodecState { FirstField = first, SecondField = second, ThirdField = third, FourthField = fourth, FifthField = 20, SixthField = 10, SeventhField = 5 };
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

        internal bool GetIsLoaded()
        {
            return isLoaded;
        }

        /// <summary>
        /// Any error while creating the folder or files is ignored, so a later load may find
        /// nothing.
        /// </summary>
        internal void EnsureLicenceFiles()
        {
            if (System.IO.Directory.Exists(licenceInfo.Licences))
            {
                return;
            }
            try
            {
                try
                {
                    System.IO.Directory.CreateDirectory(licenceInfo.Licences);
                    licenceInfo.SetLicenceKey(licenceInfo.Licences);
                }
                catch
                {
                }
                foreach (string path in new[] { licenceInfo.GetVendor(), licenceInfo.GetSerialNumber() })
                {
                    if (!System.IO.File.Exists(path))
                    {
                        configStore.CreateDocument().Save(path);
                        licenceInfo.SetActivationKey(path);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Priority order: pending, then current, then default; a null or empty value falls
        /// through to the next one.
        /// </summary>
        internal void UpdateSelectedValue()
        {
            if (PendingValue != null && PendingValue.Length > 0)
            {
                SelectedValue = PendingValue;
            }
            else if (CurrentValue != null && CurrentValue.Length > 0)
            {
                SelectedValue = CurrentValue;
            }
            else
            {
                SelectedValue = DefaultValue;
            }
        }

        internal void SetCurrentValue(string value)
        {
            // Saves only when the value changes, but the selected value is always recomputed.
            if (CurrentValue == null || !CurrentValue.Equals(value))
            {
                CurrentValue = value;
                Save();
            }
            UpdateSelectedValue();
        }

        /// <summary>
        /// All errors are swallowed, so a failed load keeps the constructor's defaults.
        /// </summary>
        internal void Load()
        {
            try
            {
                configStore.Load(this);
                if (ExpectedTag.Equals(ResourceLookup.GetString(1682)))
                {
                    List<string> pair = registryChecker.LoadProtectedPair();
                    FirstPart = pair[0];
                    SecondPart = pair[1];
                }
                isLoaded = registryChecker.IsAbsentAcrossViews();
            }
            catch
            {
            }
        }

        internal void Save()
        {
            try
            {
                configStore.SaveSettings(this);
                if (ExpectedTag.Equals(ResourceLookup.GetString(1682)))
                {
                    registryChecker.SaveProtectedPair(new List<string> { FirstPart, SecondPart });
                }
                ParseVersion();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Checks the server address: four dot-separated numbers from 0 to 255, or the default
        /// host name, which is not checked.
        /// </summary>
        internal void ParseVersion()
        {
            HasInvalidAddress = false;
            ServerAddress = null;
            string host = (string)ServiceConfig.IpAddressRaw;
            if (host == null || host.Length == 0 || host.Equals(ResourceLookup.GetString(1158)))
            {
                return;
            }
            string[] parts = host.Split(new string[] { ResourceLookup.GetString(27012) }, StringSplitOptions.None);
            if (parts.Length != 4)
            {
                HasInvalidAddress = true;
                return;
            }
            for (int i = 0; i < parts.Length && !HasInvalidAddress; i++)
            {
                int octet;
                HasInvalidAddress = !int.TryParse(parts[i], out octet) || octet < 0 || octet > 255;
            }
            if (!HasInvalidAddress)
            {
                ServerAddress = IPAddress.Parse(host);
            }
        }
    }
}
