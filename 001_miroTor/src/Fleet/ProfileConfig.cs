using System.ComponentModel;
using System.IO;
using System.Xml;

namespace Fleet.Profiles
{
    /// <summary>
    /// Settings of the licence server service: whether all or only the listed addresses may
    /// connect (ProfileName), the listed servers with their ports, the service port, whether
    /// statistics are written (Endpoint), to which file (FilePath), automatically (Notes) and how
    /// often (SourceMode), and the access mode (ASeilyltAs). Load and Save keep them in an XML
    /// file in the configuration folder.
    /// </summary>
    internal class ProfileConfig
    {
        /// <summary>
        /// One listed server: its address and port.
        /// </summary>
        internal class ServerEntry
        {
            public string rNxeryZ6kh { get; set; }
            public string HcUeux8LLI { get; set; }

            /// <summary>
            /// Both fields are compared with ==, so two entries with null in the same field count
            /// as equal.
            /// </summary>
            internal bool wy3ePuikZV(ServerEntry e)
            {
                return rNxeryZ6kh == e.rNxeryZ6kh && HcUeux8LLI == e.HcUeux8LLI;
            }
        }

        private LicensingContracts.ILicenseInfo licenseInfo;

        internal string ProfileName = "";
        internal string Port = "";
        internal string Endpoint = "";
        internal string FilePath = "";
        internal string Notes = "";
        internal string SourceMode = "";
        internal AccessModes.AccessMode ASeilyltAs = AccessModes.AccessMode.Shared;
        internal BindingList<ServerEntry> Servers = new BindingList<ServerEntry>();

        /// <summary>
        /// The notification sink is not kept; only the licence info is stored, and it names the
        /// folder Load and Save use.
        /// </summary>
        internal ProfileConfig(Notifications.INotificationSink e, LicensingContracts.ILicenseInfo o)
        {
            licenseInfo = o;
        }

        /// <summary>
        /// A copy: Servers gets new entries, so editing a server of the copy leaves the servers of
        /// l unchanged.
        /// </summary>
        internal ProfileConfig(Notifications.INotificationSink e, ProfileConfig l, LicensingContracts.ILicenseInfo o) : this(e, o)
        {
            ProfileName = l.ProfileName;
            Port = l.Port;
            Endpoint = l.Endpoint;
            FilePath = l.FilePath;
            Notes = l.Notes;
            SourceMode = l.SourceMode;
            ASeilyltAs = l.ASeilyltAs;
            foreach (ServerEntry server in l.Servers)
            {
                Servers.Add(new ServerEntry { rNxeryZ6kh = server.rNxeryZ6kh, HcUeux8LLI = server.HcUeux8LLI });
            }
        }

        internal bool OGPiJDmioG(string port)
        {
            return Endpoints.NetworkEndpoint.IsValidPort(port);
        }

        internal bool IsPortValid()
        {
            return OGPiJDmioG(Port);
        }

        internal bool IsValidIpv4(string address)
        {
            return Endpoints.NetworkEndpoint.IsValidIpv4Address(address);
        }

        private string GetFileName()
        {
            // Path.Combine gives a path relative to the working directory unless GetLicenceType
            // returns a rooted path.
            return Path.Combine(licenseInfo.GetLicenceType(), nameof(ProfileConfig) + ".xml");
        }

        /// <summary>
        /// Keeps the current values when no file has been saved yet.
        /// </summary>
        internal void Load()
        {
            if (!File.Exists(GetFileName()))
                return;
            XmlDocument document = new XmlDocument();
            document.Load(GetFileName());
            XmlElement root = document.DocumentElement;
            // GetAttribute returns an empty string for a missing attribute, so a file that lacks a
            // field resets it to "" rather than keeping the current value.
            ProfileName = root.GetAttribute(nameof(ProfileName));
            Port = root.GetAttribute(nameof(Port));
            Endpoint = root.GetAttribute(nameof(Endpoint));
            FilePath = root.GetAttribute(nameof(FilePath));
            Notes = root.GetAttribute(nameof(Notes));
            SourceMode = root.GetAttribute(nameof(SourceMode));
            // Any text other than the exact name of Exclusive, including a missing attribute,
            // loads as Shared.
            ASeilyltAs = root.GetAttribute(nameof(ASeilyltAs)) == AccessModes.AccessMode.Exclusive.ToString() ? AccessModes.AccessMode.Exclusive : AccessModes.AccessMode.Shared;
            // Cleared only after the file has parsed: document.Load throws on a malformed file and
            // leaves every field unchanged.
            Servers.Clear();
            // GetElementsByTagName searches all descendants, not only the direct children of the
            // root.
            foreach (XmlElement server in root.GetElementsByTagName(nameof(ServerEntry)))
            {
                Servers.Add(new ServerEntry { rNxeryZ6kh = server.GetAttribute(nameof(ServerEntry.rNxeryZ6kh)), HcUeux8LLI = server.GetAttribute(nameof(ServerEntry.HcUeux8LLI)) });
            }
        }

        internal void Save()
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement(nameof(ProfileConfig));
            document.AppendChild(root);
            root.SetAttribute(nameof(ProfileName), ProfileName);
            root.SetAttribute(nameof(Port), Port);
            root.SetAttribute(nameof(Endpoint), Endpoint);
            root.SetAttribute(nameof(FilePath), FilePath);
            root.SetAttribute(nameof(Notes), Notes);
            root.SetAttribute(nameof(SourceMode), SourceMode);
            // Written as the enum name, which is the text Load compares with Exclusive.ToString().
            root.SetAttribute(nameof(ASeilyltAs), ASeilyltAs.ToString());
            foreach (ServerEntry server in Servers)
            {
                XmlElement element = document.CreateElement(nameof(ServerEntry));
                // A null field is saved as empty, so it loads back as "" and not as null.
                element.SetAttribute(nameof(ServerEntry.rNxeryZ6kh), server.rNxeryZ6kh ?? "");
                element.SetAttribute(nameof(ServerEntry.HcUeux8LLI), server.HcUeux8LLI ?? "");
                root.AppendChild(element);
            }
            // CreateDirectory does nothing when the folder already exists, so Save works on first
            // use and after.
            Directory.CreateDirectory(licenseInfo.GetLicenceType());
            document.Save(GetFileName());
        }
    }
}
