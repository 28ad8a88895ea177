/*
 * Runs licence activation against a local SOAP licensing service (reached through
 * Launcher.Startup2.GetSoapClient) and marks product nodes with state bits as they are matched
 * against licence entries. It holds the user details, the connection type and a machine or dongle
 * fingerprint. Most requests follow one pattern: LicenceXmlBuilder.CreateLicenceRequest for a
 * function name, attributes added under the request node, then a call whose reply is read from the
 * same node name. The fields are shared state, so call order matters: licence entries must be
 * loaded before matching, and SubmitActivation fills ProductCatalog before the message and request
 * builders read it.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.ServiceProcess;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace LicenceActivation
{
    internal partial class LicenceActivator
    {
        /// <summary>
        /// The methods below test only Demo, Full and Subscription by name; ActivationType starts
        /// as Full and LoadLicenceFile maps an unrecognised kind text to Demo.
        /// </summary>
        internal enum ActivationKind { Demo, Full, Subscription, Automatic, Manual, Online, Standard, NewOrder, TopUp, WebActivationWithoutWeb }
        /// <summary>
        /// The constructor picks Online when it is told the activator is online and Local
        /// otherwise.
        /// </summary>
        internal enum ActivationMode { Local, Online, ExportFile, Reactivation }
        internal enum JobKind { None, ActivationPortalRequest, CallInfoPortalRequest, LicenseReport }
        internal enum JobStatus { None, Running, Completed, Aborted, NOK, RequestSuccess, CallInfoRunning }
        internal enum JobFlag { None, SilentMode }
        /// <summary>
        /// ExportLicenceFile sets Exported only after the signed file has been saved; a failed
        /// export leaves the previous value.
        /// </summary>
        internal enum ExportStatus { None, Exported, SilentMode, Fail }
        /// <summary>
        /// ValidateProductKey reports only the first failing check, tested in the order user name,
        /// company, email.
        /// </summary>
        internal enum KeyValidationResult { Valid, InvalidEmail, MissingCompany, MissingUserName }

        /// <summary>
        /// One dongle reported by the service, built by LoadDongles from the attributes of a Dongle
        /// node.
        /// </summary>
        internal class DongleInfo
        {
            /// <summary>
            /// Read from the dongle node's ResourceText34 attribute.
            /// </summary>
            internal string DongleName;

            /// <summary>
            /// The value compared with a licence file's fingerprint in ValidateLicenceFile and
            /// returned by GetDongleFingerprint.
            /// </summary>
            internal string DongleFingerprint;

            // The names the serial number and product pages use for the two fields.
            internal string Address { get { return DongleName; } }
            /// <summary>
            /// Same value as DongleFingerprint, exposed under the second page-facing name.
            /// </summary>
            internal string requestReason { get { return DongleFingerprint; } }
        }

        /// <summary>
        /// Passed on to every LicenceXmlBuilder, both status evaluators and the registry reader, so
        /// they all report to the same sink.
        /// </summary>
        protected Notifications.INotificationSink Host;

        /// <summary>
        /// XML product nodes that SubmitActivation turns into catalog candidates; it must be set
        /// before that call, and the nodes receive the attribute SubmitActivation writes.
        /// </summary>
        internal XmlNodeList ProductNodes;

        /// <summary>
        /// Filled by LoadInstalledProducts, which clears it first, or by ImportProductsFromLicence,
        /// which only appends; AppendInstalledProducts loads it on demand while it is empty.
        /// </summary>
        internal List<Licensing6.ProductLicense> InstalledProducts;

        /// <summary>
        /// Licence entries from the last LoadLicenceEntries call; the matching methods,
        /// AppendLnInfos, ProductCatalog.Refresh and LicenceStore.BuildCandidates all read this one
        /// list.
        /// </summary>
        internal List<LicenseTree.LicenseNode> LicenceEntries;

        /// <summary>
        /// Its results are the product list that BuildActivationRequest sends; RefreshLicenceStore
        /// rebuilds them from LicenceEntries.
        /// </summary>
        internal LicenseEvaluation.LicenseStatusEvaluator LicenceStore;

        /// <summary>
        /// Refreshed by SubmitActivation; its results feed the activation messages,
        /// ApplyProductActivation, UpdateHasActivatable and BuildLicenceRequestXml.
        /// </summary>
        internal LicenseEvaluation.LicenseStatusEvaluator ProductCatalog;

        /// <summary>
        /// Recomputed by ApplyLicenceToProducts; true only if every activation-state entry ended
        /// with the licensed bit.
        /// </summary>
        internal bool AllLicensed = false;

        /// <summary>
        /// Number of store-root nodes found in LicenceDocument by the last WriteLicenceDocument or
        /// ExportLicenceFile call.
        /// </summary>
        internal int LicenceNodeCount;

        internal int ActivationCount;

        public LicenceActivator.JobKind CheckResult;

        public LicenceActivator.JobStatus JobState;

        /// <summary>
        /// The job state under the name the wizards read it.
        /// </summary>
        internal LicenceActivator.JobStatus RequestStatus { get { return JobState; } set { JobState = value; } }

        public LicenceActivator.JobFlag ReportState;

        public LicenceActivator.ExportStatus ExportState;

        public string ServerAddress;

        public string ServerPath;

        public string StatusMessage = "";

        /// <summary>
        /// Source of the store-root and config-root nodes that WriteLicenceDocument sends and
        /// ExportLicenceFile writes; both expect it to be set.
        /// </summary>
        internal XmlDocument LicenceDocument;

        /// <summary>
        /// Rebuilt from empty on each GetActivationMessage call and filled by reference through
        /// AppendProductMessages.
        /// </summary>
        internal string MessageText;

        /// <summary>
        /// Online, the stored Fingerprint is returned as it stands, so it is whatever
        /// LoadLicenceFile read from the imported file, or empty before any import. Offline, the
        /// value is recomputed on each call and written back to Fingerprint.
        /// </summary>
        [SpecialName]
        internal string ResolveFingerprint()
        {
            if (!IsOnline)
            {
                // The footer label selects the dongle connection type; any other value is treated
                // as the machine path.
                if (ConnectionType.Equals(Labels2.LabelText.GetFooter()))
                {
                    // Empty when Dongles is null or DongleIndex is past the end of the list.
                    Fingerprint = GetDongleFingerprint(DongleIndex);
                }
                else
                {
                    // Machine connection: the value comes from the main frame's activation state.
                    Fingerprint = miroTor.miroTorMainFrame.GetActivationState();
                }
            }
            return Fingerprint;
        }

        internal LicenceActivator.ActivationMode Mode;

        /// <summary>
        /// Set by UpdateHasActivatable: true when at least one ProductCatalog result carries the
        /// 4096 bit.
        /// </summary>
        internal bool HasActivatableProducts;

        /// <summary>
        /// Set by ValidateProductKey when all user details pass.
        /// </summary>
        internal bool IsKeyValid;

        /// <summary>
        /// Set by ValidateProductKey according to ActivationType; stays false for kinds other than
        /// Full and Demo.
        /// </summary>
        internal bool IsProductKeyValid;

        /// <summary>
        /// True only after LoadLicenceFile has read the file's fingerprint node; the outer catch
        /// there resets it on any failure.
        /// </summary>
        internal bool IsLicenceLoaded;

        /// <summary>
        /// Result of the last CheckFingerprintMatch call.
        /// </summary>
        internal bool IsActivated;

        /// <summary>
        /// Lets SubmitActivation tag the XML product nodes only on its first call per instance.
        /// </summary>
        internal bool PendingAttributeUpdate = true;

        internal string UserName = "";

        internal string UserCompany = "";

        internal string UserEmail = "";

        internal string ProductCode;

        /// <summary>
        /// Holds one of two string-table values; SubmitActivation passes isEdition to the catalog
        /// when it equals the first of them.
        /// </summary>
        internal string ProductEdition;

        /// <summary>
        /// Index into Dongles used for the dongle fingerprint; LoadDongles resets it to 0 whenever
        /// it rebuilds the list.
        /// </summary>
        internal int DongleIndex = 0;

        internal List<LicenceActivator.DongleInfo> Dongles;

        internal LicenceActivator.ActivationKind ActivationType;

        /// <summary>
        /// Compared with the Labels2 footer label to choose the dongle path; it starts as the title
        /// label and LoadLicenceFile replaces it with the file's value.
        /// </summary>
        internal string ConnectionType;

        /// <summary>
        /// Cache for ResolveFingerprint offline; online it holds the imported file's fingerprint.
        /// </summary>
        internal string Fingerprint;

        /// <summary>
        /// For a Full activation ValidateProductKey accepts it only at exactly 17 characters.
        /// </summary>
        internal string ProductKey;

        internal string ReferenceCode;

        /// <summary>
        /// Serial sent by BuildLicenceRequestXml when ActivationType is not Full.
        /// </summary>
        internal string RequestProductKey;

        /// <summary>
        /// Fixed at construction; online, requests are built from the imported licence file's data
        /// instead of local queries.
        /// </summary>
        internal bool IsOnline;

        /// <summary>
        /// Set by LoadLicenceFile only after the fingerprint node has been read; it is sent as an
        /// attribute in the licence and product queries and is the target of ExportLicenceFile.
        /// </summary>
        internal string LicenceFilePath = "";

        /// <summary>
        /// These three values are read from the imported file's root attributes and sent back in
        /// online requests.
        /// </summary>
        internal string LicenceVersion = "";

        internal string LicenceFormat = "";

        internal string MaxLicenceCount = "";

        /// <summary>
        /// Signature-checked document kept by LoadLicenceFile; its LnInfos and InstProducts nodes
        /// are copied into online activation requests.
        /// </summary>
        internal XmlDocument ImportedDocument;

        /// <summary>
        /// Parses licence start and end dates and formats the request date.
        /// </summary>
        internal DateTimeFormatting.DateTimeParser Crypto;

        /// <summary>
        /// Created empty in the constructor.
        /// </summary>
        internal List<Licensing6.ProductLicense> ProductSnapshot;

        /// <summary>
        /// The section and key names are string-table entries, so SaveProductKeySettings and
        /// LoadProductKeySettings read and write the same four settings.
        /// </summary>
        [SpecialName]
        private static string SettingsSection()
        {
            return ResourceStrings.StringTable.GetString(36610);
        }

        [SpecialName]
        private static string ProductKeySetting()
        {
            return ResourceStrings.StringTable.GetString(32402);
        }

        [SpecialName]
        private static string UserNameSetting()
        {
            return ResourceStrings.StringTable.GetString(36632);
        }

        [SpecialName]
        private static string UserCompanySetting()
        {
            return ResourceStrings.StringTable.GetString(36640);
        }

        [SpecialName]
        private static string UserEmailSetting()
        {
            return ResourceStrings.StringTable.GetString(36648);
        }

        /// <summary>
        /// Constructing an activator queries the service for dongles through LoadDongles, so it
        /// cannot run without the SOAP client; the two lists that need loading are created after
        /// that call and stay empty until filled.
        /// </summary>
        public LicenceActivator(Notifications.INotificationSink host, bool isOnline)
        {
            Host = null;
            Crypto = new DateTimeFormatting.DateTimeParser();
            Host = host;
            ProductCatalog = new LicenseEvaluation.LicenseStatusEvaluator(Host);
            AllLicensed = false;
            StatusMessage = "";
            LicenceStore = new LicenseEvaluation.LicenseStatusEvaluator(Host);
            Mode = LicenceActivator.ActivationMode.Local;
            // Only the online flag distinguishes Online from Local mode here.
            if (isOnline)
            {
                Mode = LicenceActivator.ActivationMode.Online;
            }
            IsOnline = isOnline;
            LicenceFilePath = "";
            Fingerprint = "";
            JobState = LicenceActivator.JobStatus.None;
            CheckResult = LicenceActivator.JobKind.None;
            ReportState = LicenceActivator.JobFlag.None;
            ExportState = LicenceActivator.ExportStatus.None;
            ProductNodes = null;
            // ProductKey and ProductCode start from string-table defaults rather than empty
            // strings.
            ProductKey = ResourceStrings.StringTable.GetString(36656);
            ProductCode = ResourceStrings.StringTable.GetString(21834);
            HasActivatableProducts = false;
            IsKeyValid = false;
            IsProductKeyValid = false;
            IsLicenceLoaded = false;
            IsActivated = false;
            PendingAttributeUpdate = true;
            UserName = "";
            UserCompany = "";
            UserEmail = "";
            // The edition follows the cache store service: Running gives the 21840 entry, any
            // other state the 21834 entry.
            ProductEdition = Launcher.Startup2.GetProductManager().GetCacheStore().State == ServiceStatus.ServiceStatusChecker.ServiceState.Running ? ResourceStrings.StringTable.GetString(21840) : ResourceStrings.StringTable.GetString(21834);
            ActivationType = LicenceActivator.ActivationKind.Full;
            // Starting with the title label puts a new activator on the machine fingerprint path.
            ConnectionType = Labels2.LabelText.GetTitle();
            ProductSnapshot = new List<Licensing6.ProductLicense>();
            LicenceNodeCount = 0;
            ActivationCount = 0;
            LicenceVersion = "";
            LicenceFormat = "";
            MaxLicenceCount = "";
            DongleIndex = 0;
            LoadDongles();
            InstalledProducts = new List<Licensing6.ProductLicense>();
            LicenceEntries = new List<LicenseTree.LicenseNode>();
        }

        /// <summary>
        /// Asks the service for dongles and rebuilds Dongles from scratch, resetting DongleIndex
        /// first. The loop body runs once and break serves as an early exit: a missing request
        /// node, Dongles node or node list leaves the list empty. The stored list is also returned,
        /// which ValidateLicenceFile relies on.
        /// </summary>
        internal List<LicenceActivator.DongleInfo> LoadDongles()
        {
            DongleIndex = 0;
            Dongles = new List<LicenceActivator.DongleInfo>();
            LicenceXml.LicenceXmlBuilder builder = new LicenceXml.LicenceXmlBuilder(Host);
            XmlDocument request = builder.CreateLicenceRequest(LicensingCore.LicenseSettings.FctGetDongles);
            XmlDocument response = Launcher.Startup2.GetSoapClient().Call(request);
            while (true)
            {
                XmlNode body = response.DocumentElement.SelectSingleNode(LicensingCore.LicenseSettings.GetRequestNodeName());
                if (body == null)
                {
                    break;
                }
                XmlNode donglesNode = body.SelectSingleNode(LicenseResources.ResourceNames.Dongles);
                if (donglesNode == null)
                {
                    break;
                }
                XmlNodeList dongleNodes = donglesNode.SelectNodes(LicenseResources.ResourceNames.Dongle);
                if (dongleNodes == null)
                {
                    break;
                }
                for (int index = 0; index < dongleNodes.Count; index++)
                {
                    // A dongle node lacking either attribute makes .Value throw on the null
                    // attribute; that node alone is skipped and the remaining nodes are still
                    // read.
                    try
                    {
                        LicenceActivator.DongleInfo dongle = new LicenceActivator.DongleInfo();
                        dongle.DongleName = dongleNodes[index].Attributes[LicensingCore.LicenseSettings.ResourceText34()].Value;
                        dongle.DongleFingerprint = dongleNodes[index].Attributes[LicensingCore.LicenseSettings.Fingerprint].Value;
                        Dongles.Add(dongle);
                    }
                    catch
                    {
                    }
                }
                break;
            }
            return Dongles;
        }

        /// <summary>
        /// True only when exactly one dongle is known; a null list or any other count gives false.
        /// </summary>
        internal bool HasSingleDongle()
        {
            if (Dongles == null || Dongles != null && Dongles.Count != 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the fingerprint at the given index, or an empty string when there is no list or
        /// the index is past its end.
        /// </summary>
        internal string GetDongleFingerprint(int index)
        {
            string result = "";
            while (true)
            {
                if (Dongles == null)
                {
                    break;
                }
                if (index >= Dongles.Count)
                {
                    break;
                }
                result = Dongles[index].DongleFingerprint;
                break;
            }
            return result;
        }

        /// <summary>
        /// Checks the user details in a fixed order, setting IsKeyValid and IsProductKeyValid as
        /// side effects. Example: with all details filled, ActivationType Full and a 16-character
        /// ProductKey, the result is Valid and IsKeyValid is true, but IsProductKeyValid is false.
        /// </summary>
        internal LicenceActivator.KeyValidationResult ValidateProductKey()
        {
            LicenceActivator.KeyValidationResult result = LicenceActivator.KeyValidationResult.Valid;
            while (true)
            {
                // Both flags are cleared first, so any failing check leaves them false even when
                // an earlier call had set them.
                IsKeyValid = false;
                IsProductKeyValid = false;
                if (UserName.Length == 0)
                {
                    result = LicenceActivator.KeyValidationResult.MissingUserName;
                    break;
                }
                if (UserCompany.Length == 0)
                {
                    result = LicenceActivator.KeyValidationResult.MissingCompany;
                    break;
                }
                if (UserEmail.Length == 0)
                {
                    result = LicenceActivator.KeyValidationResult.InvalidEmail;
                    break;
                }
                // The address must contain both string-table substrings; lacking either gives
                // InvalidEmail.
                if (!UserEmail.Contains(ResourceStrings.StringTable.GetString(28238)))
                {
                    result = LicenceActivator.KeyValidationResult.InvalidEmail;
                    break;
                }
                if (!UserEmail.Contains(ResourceStrings.StringTable.GetString(36694)))
                {
                    result = LicenceActivator.KeyValidationResult.InvalidEmail;
                    break;
                }
                IsKeyValid = true;
                // The product key is judged only after the user details pass; Demo accepts any key
                // and kinds other than Full and Demo leave IsProductKeyValid false.
                if (ActivationType == LicenceActivator.ActivationKind.Full)
                {
                    IsProductKeyValid = (ProductKey.Length == 17);
                }
                else if (ActivationType == LicenceActivator.ActivationKind.Demo)
                {
                    IsProductKeyValid = true;
                }
                break;
            }
            return result;
        }

        internal string GetFingerprint()
        {
            return ResolveFingerprint();
        }

        /// <summary>
        /// Splits the current fingerprint with DelimitedParser into the caller's list.
        /// </summary>
        internal void SplitFingerprint(ref List<string> parts)
        {
            DelimitedText.DelimitedParser.Split(ResolveFingerprint(), ref parts);
        }

        /// <summary>
        /// Decides whether the current fingerprint is activated and stores the answer in
        /// IsActivated.
        /// </summary>
        internal bool CheckFingerprintMatch()
        {
            if (ConnectionType.Equals(Labels2.LabelText.GetFooter()))
            {
                // For a dongle, any non-empty fingerprint counts as activated; an empty one
                // results when DongleIndex is past the end of the list.
                IsActivated = (ResolveFingerprint() != null && ResolveFingerprint().Length > 0);
            }
            else
            {
                // Machine fingerprints are checked by the main frame, with argument 0 here where
                // ValidateLicenceFile passes 2.
                IsActivated = miroTor.miroTorMainFrame.SendActivationRequest(ResolveFingerprint(), 0);
            }
            return IsActivated;
        }

        internal void SaveProductKeySettings()
        {
            List<string> section = new List<string>();
            section.Add(LicenceActivator.SettingsSection());
            global::LicenceStore.LicenceStorage.SetAttributeValue(section, LicenceActivator.ProductKeySetting(), ProductKey);
            global::LicenceStore.LicenceStorage.SetAttributeValue(section, LicenceActivator.UserNameSetting(), UserName);
            global::LicenceStore.LicenceStorage.SetAttributeValue(section, LicenceActivator.UserCompanySetting(), UserCompany);
            global::LicenceStore.LicenceStorage.SetAttributeValue(section, LicenceActivator.UserEmailSetting(), UserEmail);
        }

        /// <summary>
        /// Reads back the four values SaveProductKeySettings writes; an empty stored user name
        /// falls back to the Windows account name from Environment.UserName.
        /// </summary>
        internal void LoadProductKeySettings()
        {
            List<string> section = new List<string>();
            section.Add(LicenceActivator.SettingsSection());
            ProductKey = global::LicenceStore.LicenceStorage.GetAttributeValue(section, LicenceActivator.ProductKeySetting());
            UserName = global::LicenceStore.LicenceStorage.GetAttributeValue(section, LicenceActivator.UserNameSetting());
            UserCompany = global::LicenceStore.LicenceStorage.GetAttributeValue(section, LicenceActivator.UserCompanySetting());
            UserEmail = global::LicenceStore.LicenceStorage.GetAttributeValue(section, LicenceActivator.UserEmailSetting());
            if (UserName.Length == 0)
            {
                UserName = Environment.UserName;
            }
        }

        /// <summary>
        /// The entries must be loaded first because BuildCandidates reads the LicenceEntries list
        /// that LoadLicenceEntries just replaced.
        /// </summary>
        internal void RefreshLicenceStore()
        {
            LoadLicenceEntries();
            LicenceStore.BuildCandidates(LicenceEntries);
        }

        /// <summary>
        /// Fingerprint, connection type and online flag come from the activator argument, while the
        /// licence list comes from this instance's LicenceStore results. TryDeactivate passes the
        /// same instance for both.
        /// </summary>
        internal XmlDocument BuildActivationRequest(LicenceActivator activator, string function)
        {
            LicenceXml.LicenceXmlBuilder builder = new LicenceXml.LicenceXmlBuilder(Host);
            XmlDocument xmlDocument = null;
            XmlNode xmlNode = null;
            // For ReleaseDate a standalone document is built whose root element is the ReleaseDate
            // node; every other function uses the builder's standard request and its request node.
            if (function.Equals(LicensingCore.LicenseSettings.ReleaseDate))
            {
                xmlDocument = new XmlDocument();
                xmlDocument.AppendChild(xmlDocument.CreateXmlDeclaration(LicenceXml.LicenceXmlBuilder.Version, LicenceXml.LicenceXmlBuilder.Encoding(), null));
                xmlNode = xmlDocument.CreateNode(XmlNodeType.Element, LicensingCore.LicenseSettings.ReleaseDate, null);
                xmlDocument.AppendChild(xmlNode);
            }
            else
            {
                xmlDocument = builder.CreateLicenceRequest(function);
                xmlNode = xmlDocument.DocumentElement.SelectSingleNode(LicensingCore.LicenseSettings.GetRequestNodeName());
            }
            XmlNode licencesNode = builder.AddElement(xmlNode, LicenseResources.ResourceNames.Licences);
            // The fingerprint attribute is named with the FP key for ReleaseDate and deactivation
            // requests, and with the Fingerprint setting name for all others.
            if (function.Equals(LicensingCore.LicenseSettings.ReleaseDate))
            {
                builder.SetAttribute(licencesNode, Licensing5.LicensingKeys.ProductInfoKeys.FP, activator.ResolveFingerprint());
            }
            else if (function.Equals(LicensingCore.LicenseSettings.FctReqWebDeacLic))
            {
                builder.SetAttribute(licencesNode, Licensing5.LicensingKeys.ProductInfoKeys.FP, activator.ResolveFingerprint());
            }
            else
            {
                builder.SetAttribute(licencesNode, LicensingCore.LicenseSettings.Fingerprint, activator.ResolveFingerprint());
            }
            builder.SetAttribute(licencesNode, Licensing5.LicensingKeys.ProductInfoKeys.FPS, activator.ConnectionType);
            // The online flag chooses which of the two deployment flag values is sent.
            builder.SetAttribute(licencesNode, Licensing5.LicensingKeys.UpdateAndLicenceKeys.ExpiryText(), activator.IsOnline ? DeploymentModes.DeploymentFlags.DeploymentAllFiles : DeploymentModes.DeploymentFlags.DeploymentAllInstall);
            List<ProductTree.ProductNode> list = LicenceStore.results;
            for (int index = 0; index < list.Count; index++)
            {
                ProductTree.ProductNode productNode = list[index];
                // Only nodes carrying the 4096 bit, the one UpdateHasActivatable counts as
                // activatable, are listed.
                if ((productNode.StateFlags & 4096u) != 0u)
                {
                    XmlNode entryNode = builder.AddElement(licencesNode, LicenseResources.ResourceNames.GetStoreRoot());
                    builder.SetAttribute(entryNode, Licensing5.LicensingKeys.ProductInfoKeys.LN, productNode.Note);
                    builder.SetAttribute(entryNode, Licensing5.LicensingKeys.ProductInfoKeys.FP, productNode.Checksum);
                    builder.SetAttribute(entryNode, Licensing5.LicensingKeys.ProductInfoKeys.FPS, productNode.FPS);
                    builder.SetAttribute(entryNode, Licensing5.LicensingKeys.ProductInfoKeys.Name, productNode.m_Name);
                    // Month and Day hold the values the service names major and sub version,
                    // matching how LoadLicenceEntries fills them.
                    builder.SetAttribute(entryNode, LicensingCore.LicenseSettings.MajorVersion, productNode.Month.ToString());
                    builder.SetAttribute(entryNode, LicensingCore.LicenseSettings.SubVersion, productNode.Day.ToString());
                    builder.SetAttribute(entryNode, Licensing5.LicensingKeys.ProductInfoKeys.ProductEdition(), productNode.Caption);
                    builder.SetAttribute(entryNode, Licensing5.LicensingKeys.ProductInfoKeys.SN, productNode.Reference);
                }
            }
            return xmlDocument;
        }

        /// <summary>
        /// Rebuilds LicenceEntries from the service's licence list for the current licence file,
        /// parsing one LicenseNode per LicenseLevel element.
        /// </summary>
        internal void LoadLicenceEntries()
        {
            // Cleared before the request is sent, so an exception during the call leaves the list
            // empty.
            LicenceEntries.Clear();
            LicenceXml.LicenceXmlBuilder builder = new LicenceXml.LicenceXmlBuilder(Host);
            XmlDocument xmlDocument = builder.CreateLicenceRequest(LicensingCore.LicenseSettings.FctGetLicForActCheck);
            XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(LicensingCore.LicenseSettings.GetRequestNodeName());
            builder.SetAttribute(xmlNode, LicensingCore.LicenseSettings.ResourceText24(), LicenceFilePath);
            // Online the query identifies the licence file only; offline it adds the connection
            // type and, for a dongle, its fingerprint.
            if (!IsOnline)
            {
                builder.SetAttribute(xmlNode, LicensingCore.LicenseSettings.FPS, ConnectionType);
                if (ConnectionType.Equals(Labels2.LabelText.GetFooter()))
                {
                    builder.SetAttribute(xmlNode, LicensingCore.LicenseSettings.Fingerprint, ResolveFingerprint());
                }
            }
            XmlDocument xmlDocument2 = Launcher.Startup2.GetSoapClient().Call(xmlDocument);
            XmlNode xmlNode2 = xmlDocument2.DocumentElement.SelectSingleNode(LicensingCore.LicenseSettings.GetRequestNodeName());
            XmlNodeList xmlNodeList = xmlNode2.SelectNodes(LicensingCore.LicenseSettings.LicenseLevel);
            if (xmlNodeList != null)
            {
                for (int index = 0; index < xmlNodeList.Count; index++)
                {
                    // Any missing attribute or non-numeric value throws and drops the whole entry,
                    // children included, without stopping the loop.
                    try
                    {
                        LicenseTree.LicenseNode licenseNode = new LicenseTree.LicenseNode();
                        XmlNode xmlNode3 = xmlNodeList[index];
                        licenseNode.ProdName = xmlNode3.Attributes[LicensingCore.LicenseSettings.Name].Value;
                        // Year, Month and Day take ProductId, MajorVersion and SubVersion; these
                        // three codes are what MatchesByCode compares later.
                        licenseNode.SetYear(int.Parse(xmlNode3.Attributes[LicensingCore.LicenseSettings.ProductId].Value));
                        licenseNode.SetMonth(int.Parse(xmlNode3.Attributes[LicensingCore.LicenseSettings.MajorVersion].Value));
                        licenseNode.SetDay(int.Parse(xmlNode3.Attributes[LicensingCore.LicenseSettings.SubVersion].Value));
                        licenseNode.SetTier(int.Parse(xmlNode3.Attributes[LicensingCore.LicenseSettings.BuildId].Value));
                        licenseNode.SetSeries(int.Parse(xmlNode3.Attributes[LicensingCore.LicenseSettings.BuildMajorVersion].Value));
                        licenseNode.SetSequence(int.Parse(xmlNode3.Attributes[LicensingCore.LicenseSettings.BuildSubVersion].Value));
                        licenseNode.SetNote(xmlNode3.Attributes[LicensingCore.LicenseSettings.LicenseNumber].Value);
                        licenseNode.Kind = int.Parse(xmlNode3.Attributes[LicensingCore.LicenseSettings.TypeID].Value);
                        licenseNode.Flags = int.Parse(xmlNode3.Attributes[LicensingCore.LicenseSettings.ErrFlag].Value);
                        licenseNode.Count = int.Parse(xmlNode3.Attributes[LicensingCore.LicenseSettings.Company].Value);
                        licenseNode.SetPriority(int.Parse(xmlNode3.Attributes[LicensingCore.LicenseSettings.DaysRem].Value));
                        licenseNode.Days = int.Parse(xmlNode3.Attributes[LicensingCore.LicenseSettings.Days].Value);
                        licenseNode.Date = xmlNode3.Attributes[LicensingCore.LicenseSettings.Date].Value;
                        licenseNode.FPS = xmlNode3.Attributes[LicensingCore.LicenseSettings.FPS].Value;
                        licenseNode.Fingerprint = xmlNode3.Attributes[LicensingCore.LicenseSettings.Fingerprint].Value;
                        licenseNode.SetHint(xmlNode3.Attributes[LicensingCore.LicenseSettings.ResourceText32()].Value);
                        licenseNode.SetReference(xmlNode3.Attributes[LicensingCore.LicenseSettings.SerialNumber].Value);
                        licenseNode.LicUsers = int.Parse(xmlNode3.Attributes[LicensingCore.LicenseSettings.LicUsers].Value);
                        // An empty RequestType gives a Ratio of 0, but a missing attribute throws
                        // and drops the entry.
                        licenseNode.Ratio = xmlNode3.Attributes[LicensingCore.LicenseSettings.RequestType].Value.Length > 0 ? int.Parse(xmlNode3.Attributes[LicensingCore.LicenseSettings.RequestType].Value) : 0;
                        // Start and end dates are parsed only when both attributes exist;
                        // otherwise the node keeps its default dates.
                        if (xmlNode3.Attributes[LicensingCore.LicenseSettings.ResourceText20()] != null && xmlNode3.Attributes[LicensingCore.LicenseSettings.ResourceText21()] != null)
                        {
                            licenseNode.StartDate = Crypto.ParseDateCultureAware(xmlNode3.Attributes[LicensingCore.LicenseSettings.ResourceText20()].Value);
                            licenseNode.EndDate = Crypto.ParseDateCultureAware(xmlNode3.Attributes[LicensingCore.LicenseSettings.ResourceText21()].Value);
                        }
                        // Each child element must carry the same three code attributes; a child
                        // becomes a LicenseNode holding only those codes.
                        if (xmlNode3.ChildNodes != null)
                        {
                            for (int childIndex = 0; childIndex < xmlNode3.ChildNodes.Count; childIndex++)
                            {
                                XmlNode xmlNode4 = xmlNode3.ChildNodes[childIndex];
                                LicenseTree.LicenseNode childNode = new LicenseTree.LicenseNode();
                                childNode.SetYear(int.Parse(xmlNode4.Attributes[LicensingCore.LicenseSettings.ProductId].Value));
                                childNode.SetMonth(int.Parse(xmlNode4.Attributes[LicensingCore.LicenseSettings.MajorVersion].Value));
                                childNode.SetDay(int.Parse(xmlNode4.Attributes[LicensingCore.LicenseSettings.SubVersion].Value));
                                licenseNode.Children.Add(childNode);
                            }
                        }
                        LicenceEntries.Add(licenseNode);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Replaces InstalledProducts with the installed products the service reports for the
        /// current licence file, sending the same file, connection and fingerprint attributes as
        /// LoadLicenceEntries.
        /// </summary>
        internal void LoadInstalledProducts()
        {
            InstalledProducts.Clear();
            LicenceXml.LicenceXmlBuilder builder = new LicenceXml.LicenceXmlBuilder(Host);
            XmlDocument xmlDocument = builder.CreateLicenceRequest(LicensingCore.LicenseSettings.FctGetProdForActCheck);
            XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(LicensingCore.LicenseSettings.GetRequestNodeName());
            builder.SetAttribute(xmlNode, LicensingCore.LicenseSettings.ResourceText24(), LicenceFilePath);
            if (!IsOnline)
            {
                builder.SetAttribute(xmlNode, LicensingCore.LicenseSettings.FPS, ConnectionType);
                if (ConnectionType.Equals(Labels2.LabelText.GetFooter()))
                {
                    builder.SetAttribute(xmlNode, LicensingCore.LicenseSettings.Fingerprint, ResolveFingerprint());
                }
            }
            XmlDocument xmlDocument2 = Launcher.Startup2.GetSoapClient().Call(xmlDocument);
            XmlNode xmlNode2 = xmlDocument2.DocumentElement.SelectSingleNode(LicensingCore.LicenseSettings.GetRequestNodeName());
            XmlNodeList xmlNodeList = xmlNode2.SelectNodes(LicenseResources.ResourceNames.InstProd);
            if (xmlNodeList != null)
            {
                for (int index = 0; index < xmlNodeList.Count; index++)
                {
                    try
                    {
                        Licensing6.ProductLicense product = new Licensing6.ProductLicense();
                        product.m_Name = xmlNodeList[index].Attributes[LicensingCore.LicenseSettings.Name].Value;
                        product.Year = int.Parse(xmlNodeList[index].Attributes[LicensingCore.LicenseSettings.ProductId].Value);
                        product.Month = int.Parse(xmlNodeList[index].Attributes[LicensingCore.LicenseSettings.MajorVersion].Value);
                        product.Day = int.Parse(xmlNodeList[index].Attributes[LicensingCore.LicenseSettings.SubVersion].Value);
                        product.Label = xmlNodeList[index].Attributes[LicensingCore.LicenseSettings.Licensed].Value;
                        InstalledProducts.Add(product);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Appends one ProductLicense per match in every group, without clearing InstalledProducts
        /// first.
        /// </summary>
        internal void ImportProductsFromLicence(List<Groups.ItemGroup> groups)
        {
            for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
            {
                Groups.ItemGroup group = groups[groupIndex];
                for (int itemIndex = 0; itemIndex < group.Matches.Count; itemIndex++)
                {
                    // Each match is expected to be a LicenseInfo; any other type makes the cast
                    // throw.
                    Licensing2.LicenseInfo info = (Licensing2.LicenseInfo)(object)group.Matches[itemIndex];
                    Licensing6.ProductLicense product = new Licensing6.ProductLicense();
                    product.m_Name = info.m_Name;
                    product.Year = info.Year;
                    product.Month = info.Month;
                    product.Day = info.Day;
                    // The label uses the 21840 entry when the 1073741824 bit is set and the 21834
                    // entry otherwise.
                    product.Label = (((info.StateFlags & 1073741824u) != 0u) ? ResourceStrings.StringTable.GetString(21840) : ResourceStrings.StringTable.GetString(21834));
                    InstalledProducts.Add(product);
                }
            }
        }

        /// <summary>
        /// Marks activation-state entries that a licence entry covers and reports whether all of
        /// them are covered. With no entries the result is true.
        /// </summary>
        internal bool ApplyLicenceToProducts()
        {
            AllLicensed = true;
            for (int index = 0; index < Launcher.Startup2.GetAppState().GetActivationState().Entries.Count; index++)
            {
                ProductTree.ProductNode product = Launcher.Startup2.GetAppState().GetActivationState().Entries[index];
                // The 32768 bit is set on every entry before matching and cleared again only when
                // this call finds a licence for it.
                product.StateFlags |= 32768u;
                // The scan stops at the first entry that sets the licensed bit; an entry already
                // carrying that bit before the call skips the scan and keeps its 32768 bit.
                for (int entryIndex = 0; entryIndex < LicenceEntries.Count && (product.StateFlags & 1073741824u) == 0u; entryIndex++)
                {
                    LicenseTree.LicenseNode licenseNode = LicenceEntries[entryIndex];
                    while (true)
                    {
                        // Licence entries with a non-zero Flags value never match.
                        if (licenseNode.Flags != 0)
                        {
                            break;
                        }
                        // Freeware products need a Freeware licence, enterprise products accept a
                        // Single or enterprise licence, Single products need a Single licence, and
                        // any other product kind matches nothing.
                        if (product.Kind == Licensing.LicenseType.Freeware)
                        {
                            if (licenseNode.Kind != Licensing.LicenseType.Freeware)
                            {
                                break;
                            }
                        }
                        else if (product.Kind == Licensing.LicenseType.GetEnterprise())
                        {
                            if (licenseNode.Kind != Licensing.LicenseType.Single && licenseNode.Kind != Licensing.LicenseType.GetEnterprise())
                            {
                                break;
                            }
                        }
                        else if (product.Kind == Licensing.LicenseType.Single)
                        {
                            if (licenseNode.Kind != Licensing.LicenseType.Single)
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                        // The licence must also match the product's three codes.
                        if (!licenseNode.MatchesByCode(product.Year, product.Month, product.Day))
                        {
                            break;
                        }
                        // 4294934527 is the complement of 32768, so this clears the bit set before
                        // the scan and leaves the licensed bit.
                        product.StateFlags |= 1073741824u;
                        product.StateFlags &= 4294934527u;
                        break;
                    }
                }
                // One unlicensed entry makes the result false for the rest of the loop.
                AllLicensed &= ((product.StateFlags & 1073741824u) != 0u);
            }
            return AllLicensed;
        }

        /// <summary>
        /// Sets the 67108864 bit on activatable catalog results: either on all of them, or only
        /// where a freshly loaded licence entry matches.
        /// </summary>
        internal void ApplyProductActivation(bool markAll)
        {
            List<ProductTree.ProductNode> list = ProductCatalog.GetResults();
            // markAll marks every result with the 4096 bit without consulting any licence.
            if (markAll)
            {
                for (int index = 0; index < list.Count; index++)
                {
                    ProductTree.ProductNode product = list[index];
                    if ((product.StateFlags & 4096u) != 0u)
                    {
                        product.StateFlags |= 67108864u;
                    }
                }
                return;
            }
            // Startup info is reset and the licence list reloaded from the service before
            // matching, so the check reflects the service's current entries.
            Launcher.Startup2.GetStartupInfo().Reset();
            LoadLicenceEntries();
            for (int index = 0; index < list.Count; index++)
            {
                ProductTree.ProductNode product = list[index];
                if ((product.StateFlags & 4096u) != 0u)
                {
                    for (int entryIndex = 0; entryIndex < LicenceEntries.Count && (product.StateFlags & 67108864u) == 0u; entryIndex++)
                    {
                        LicenseTree.LicenseNode licenseNode = LicenceEntries[entryIndex];
                        while (true)
                        {
                            if (licenseNode.Flags != 0)
                            {
                                break;
                            }
                            // Kinds must be equal here; unlike ApplyLicenceToProducts, a Single
                            // licence does not cover an enterprise product.
                            if (product.Kind != licenseNode.Kind)
                            {
                                break;
                            }
                            if (!licenseNode.MatchesByCode(product.Year, product.Month, product.Day))
                            {
                                break;
                            }
                            product.StateFlags |= 67108864u;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the message text for one of four product lists; any other kind returns an empty
        /// string.
        /// </summary>
        internal string GetActivationMessage(int kind)
        {
            MessageText = "";
            List<ProductTree.ProductNode> list = null;
            string text = "";
            // Kinds 0 and 1 list catalog results with the 4096 and 67108864 bits, each line
            // prefixed with a resource text; kinds 2 and 3 list activation-state entries with the
            // 1073741824 and 32768 bits.
            switch (kind)
            {
                case 0:
                    text = miroTor.Properties.Resources.WebActMsgText_Activate;
                    list = ProductCatalog.GetResults();
                    AppendProductMessages(list, text, ref MessageText, 4096u);
                    break;
                case 1:
                    text = miroTor.Properties.Resources.WebActMsgText_Activated;
                    list = ProductCatalog.GetResults();
                    AppendProductMessages(list, text, ref MessageText, 67108864u);
                    break;
                // Kinds 2 and 3 start with a heading and pass an empty prefix, so their lines
                // begin with the separator only.
                case 2:
                    MessageText = miroTor.Properties.Resources.WebActMsgText_LicencesAvailable + ResourceStrings.StringTable.GetString(35074);
                    list = Launcher.Startup2.GetAppState().GetActivationState().Entries;
                    AppendProductMessages(list, text, ref MessageText, 1073741824u);
                    break;
                case 3:
                    MessageText = miroTor.Properties.Resources.WebActMsgText_Activations + ResourceStrings.StringTable.GetString(35074);
                    list = Launcher.Startup2.GetAppState().GetActivationState().Entries;
                    AppendProductMessages(list, text, ref MessageText, 32768u);
                    break;
            }
            return MessageText;
        }

        /// <summary>
        /// Adds one line for each product whose state has any bit of mask set; a final terminator
        /// is appended even when no product matched.
        /// </summary>
        internal void AppendProductMessages(List<ProductTree.ProductNode> products, string prefix, ref string message, uint mask)
        {
            for (int index = 0; index < products.Count; index++)
            {
                ProductTree.ProductNode product = products[index];
                if ((product.StateFlags & mask) != 0u)
                {
                    message = message + prefix + ResourceStrings.StringTable.GetString(36700);
                    // A product with an end date gets one fixed text; otherwise a duration
                    // formatted from Month and Day follows the name.
                    if (product.EndDate != DateTime.MinValue)
                    {
                        message = message + product.m_Name + ResourceStrings.StringTable.GetString(36712);
                    }
                    else
                    {
                        string duration = Licensing4.LicenseCatalog.FormatDuration(product.Month, product.Day);
                        message = message + product.m_Name + ResourceStrings.StringTable.GetString(36722) + duration;
                    }
                    if (product.Kind == Licensing.LicenseType.Freeware)
                    {
                        message += ResourceStrings.StringTable.GetString(36732);
                    }
                    else if (product.Kind == Licensing.LicenseType.GetEnterprise())
                    {
                        message += ResourceStrings.StringTable.GetString(36758);
                    }
                    else if (product.Tier != 0)
                    {
                        // Among the remaining kinds, a non-zero Tier picks one text when it equals
                        // Year and another when it differs; a zero Tier adds nothing.
                        if (product.Tier == product.Year)
                        {
                            message += ResourceStrings.StringTable.GetString(36776);
                        }
                        else
                        {
                            message += ResourceStrings.StringTable.GetString(36798);
                        }
                    }
                    // Each product line ends with the same terminator as the whole message.
                    message += ResourceStrings.StringTable.GetString(62);
                }
            }
            message += ResourceStrings.StringTable.GetString(62);
        }

        /// <summary>
        /// Converts ProductNodes into candidate entries, lets ProductCatalog evaluate them against
        /// installed products and licence entries, then updates HasActivatableProducts.
        /// ProductNodes must be set, and InstalledProducts and LicenceEntries should be loaded,
        /// before this runs.
        /// </summary>
        internal void SubmitActivation()
        {
            RegistryScanner.RegistryAppReader reader = new RegistryScanner.RegistryAppReader(Host);
            // The dongle, edition, upgrade and transfer flags are worked out once and passed to
            // Refresh.
            bool isDongle = ConnectionType.Equals(Labels2.LabelText.GetFooter());
            bool isEdition = ProductEdition != null ? ProductEdition.Equals(ResourceStrings.StringTable.GetString(21840)) : false;
            bool isUpgrade = Launcher.Startup2.GetAppState().GetActivationState().Mode == Activation.ActivationState.ActivationMode.Upgrade;
            bool isTransfer = Launcher.Startup2.GetAppState().GetActivationState().Mode == Activation.ActivationState.ActivationMode.Transfer;
            List<ProductTree.ProductNode> candidates = new List<ProductTree.ProductNode>();
            // A fresh builder fills each ProductNode from its XML node and the registry reader.
            for (int index = 0; index < ProductNodes.Count; index++)
            {
                ProductTree.ProductNode product = new ProductTree.ProductNode();
                LicenceXml.LicenceXmlBuilder builder = new LicenceXml.LicenceXmlBuilder(Host);
                builder.FillEntry(product, ProductNodes[index], reader);
                candidates.Add(product);
            }
            ProductCatalog.Refresh(isUpgrade, isDongle, isEdition, InstalledProducts, LicenceEntries, candidates, isTransfer);
            UpdateHasActivatable();
            // On the first call only, each catalog result's source XML node gets an attribute
            // whose value depends on the 4096 bit; the flag is then cleared so later calls leave
            // the nodes as they are.
            if (PendingAttributeUpdate)
            {
                List<ProductTree.ProductNode> results = ProductCatalog.GetResults();
                for (int index = 0; index < results.Count; index++)
                {
                    ProductTree.ProductNode product = results[index];
                    XmlAttribute xmlAttribute = product.SourceNode.OwnerDocument.CreateAttribute(ResourceStrings.StringTable.GetString(36822));
                    xmlAttribute.Value = ((product.StateFlags & 4096u) > 0u ? ResourceStrings.StringTable.GetString(35662) : ResourceStrings.StringTable.GetString(36838));
                    product.SourceNode.Attributes.Append(xmlAttribute);
                }
                PendingAttributeUpdate = false;
            }
        }

        /// <summary>
        /// Recomputes HasActivatableProducts from the current catalog results; an empty result list
        /// gives false.
        /// </summary>
        internal void UpdateHasActivatable()
        {
            HasActivatableProducts = false;
            List<ProductTree.ProductNode> list = ProductCatalog.GetResults();
            for (int index = 0; index < list.Count; index++)
            {
                ProductTree.ProductNode product = list[index];
                try
                {
                    HasActivatableProducts |= (product.StateFlags & 4096u) > 0u;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Returns the verdict for the last activation-state entry that has a catalog result with
        /// equal Kind, Year, Month and Day; entries without such a result leave the answer
        /// unchanged, and with no match at all it is false.
        /// </summary>
        internal bool HasPendingActivation()
        {
            bool result = false;
            bool first = true;
            List<ProductTree.ProductNode> list = ProductCatalog.GetResults();
            for (int index = 0; index < Launcher.Startup2.GetAppState().GetActivationState().Entries.Count; index++)
            {
                ProductTree.ProductNode entry = Launcher.Startup2.GetAppState().GetActivationState().Entries[index];
                // Only the first matching candidate is examined for each entry, because the break
                // ends the inner loop.
                for (int candidateIndex = 0; candidateIndex < list.Count; candidateIndex++)
                {
                    ProductTree.ProductNode candidate = list[candidateIndex];
                    if (candidate.Kind == entry.Kind && candidate.Year == entry.Year && candidate.Month == entry.Month && candidate.Day == entry.Day)
                    {
                        if (first)
                        {
                            result = true;
                            first = false;
                        }
                        // A match counts as pending when the candidate has the 4096 or the 8192
                        // bit, and as not pending otherwise.
                        if ((candidate.StateFlags & 4096u) != 0u)
                        {
                            result = true;
                        }
                        else if ((candidate.StateFlags & 8192u) != 0u)
                        {
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the web product request. Online, the imported file's root values and its LnInfos
        /// and InstProducts nodes are included; offline, the installed products and licence entries
        /// known locally are listed instead.
        /// </summary>
        internal XmlDocument BuildActivationXml()
        {
            LicenceXml.LicenceXmlBuilder builder = new LicenceXml.LicenceXmlBuilder(Host);
            XmlDocument xmlDocument = builder.CreateLicenceRequest(LicensingCore.LicenseSettings.FctReqWebProd);
            XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(LicensingCore.LicenseSettings.GetRequestNodeName());
            // Only a Full activation sends the product key; every other kind sends an empty
            // serial.
            string serial = ActivationType == LicenceActivator.ActivationKind.Full ? ProductKey : "";
            XmlNode productsNode = builder.AddElement(xmlNode, LicenseResources.ResourceNames.Products);
            builder.SetAttribute(productsNode, Licensing5.LicensingKeys.ProductInfoKeys.SN, serial);
            builder.SetAttribute(productsNode, Licensing5.LicensingKeys.UpdateAndLicenceKeys.ProductCodeText(), ProductCode);
            builder.SetAttribute(productsNode, Licensing5.LicensingKeys.UpdateAndLicenceKeys.FPS, ConnectionType);
            builder.SetAttribute(productsNode, Licensing5.LicensingKeys.UpdateAndLicenceKeys.ExpiryDateText(), UserName);
            builder.SetAttribute(productsNode, Licensing5.LicensingKeys.UpdateAndLicenceKeys.ServerAddressText(), UserCompany);
            builder.SetAttribute(productsNode, Licensing5.LicensingKeys.UpdateAndLicenceKeys.ServerPortText(), UserEmail);
            if (IsOnline)
            {
                builder.SetAttribute(productsNode, Licensing5.LicensingKeys.UpdateAndLicenceKeys.Version, LicenceVersion);
                builder.SetAttribute(productsNode, Licensing5.LicensingKeys.UpdateAndLicenceKeys.ActivationKeyText(), LicenceFormat);
                builder.SetAttribute(productsNode, Licensing5.LicensingKeys.UpdateAndLicenceKeys.ActivationCodeText(), MaxLicenceCount);
                AppendImportedLnInfos(productsNode);
                AppendImportedProducts(productsNode);
            }
            else
            {
                AppendInstalledProducts(productsNode);
                AppendLnInfos(productsNode);
            }
            return xmlDocument;
        }

        /// <summary>
        /// Adds the InstProducts element, listing products only for the title-label (machine)
        /// connection; for a dongle it stays empty.
        /// </summary>
        internal void AppendInstalledProducts(XmlNode parent)
        {
            LicenceXml.LicenceXmlBuilder builder = new LicenceXml.LicenceXmlBuilder(Host);
            XmlNode xmlNode = builder.AddElement(parent, LicenseResources.ResourceNames.InstProducts);
            if (ConnectionType.Equals(Labels2.LabelText.GetTitle()))
            {
                // Products are loaded from the service only when none are held yet, so an earlier
                // import is reused.
                if (InstalledProducts.Count == 0)
                {
                    LoadInstalledProducts();
                }
                for (int index = 0; index < InstalledProducts.Count; index++)
                {
                    XmlNode productNode = builder.AddElement(xmlNode, LicenseResources.ResourceNames.InstProd);
                    builder.SetAttribute(productNode, Licensing5.LicensingKeys.ModuleKeys.ID, InstalledProducts[index].Year.ToString());
                    builder.SetAttribute(productNode, Licensing5.LicensingKeys.ModuleKeys.MV, InstalledProducts[index].Month.ToString());
                    builder.SetAttribute(productNode, Licensing5.LicensingKeys.ModuleKeys.SV, InstalledProducts[index].Day.ToString());
                }
            }
        }

        /// <summary>
        /// Copies the imported file's LnInfos node into the request when a file has been loaded and
        /// contains one.
        /// </summary>
        internal void AppendImportedLnInfos(XmlNode parent)
        {
            if (ImportedDocument != null)
            {
                XmlNode xmlNode = ImportedDocument.DocumentElement.SelectSingleNode(LicenseResources.ResourceNames.LnInfos);
                if (xmlNode != null)
                {
                    // ImportNode with deep set copies the node and its subtree into the request
                    // document, since a node from another document cannot be appended directly.
                    parent.AppendChild(parent.OwnerDocument.ImportNode(xmlNode, true));
                }
            }
        }

        /// <summary>
        /// Writes one LnInfo per licence entry with its note, Flags and Count, so the list reflects
        /// the last LoadLicenceEntries call.
        /// </summary>
        internal void AppendLnInfos(XmlNode parent)
        {
            LicenceXml.LicenceXmlBuilder builder = new LicenceXml.LicenceXmlBuilder(Host);
            XmlNode xmlNode = builder.AddElement(parent, LicenseResources.ResourceNames.LnInfos);
            for (int index = 0; index < LicenceEntries.Count; index++)
            {
                LicenseTree.LicenseNode licenseNode = LicenceEntries[index];
                XmlNode infoNode = builder.AddElement(xmlNode, LicenseResources.ResourceNames.LnInfo);
                builder.SetAttribute(infoNode, Licensing5.LicensingKeys.UpdateAndLicenceKeys.Text, licenseNode.GetNote());
                builder.SetAttribute(infoNode, Licensing5.LicensingKeys.UpdateAndLicenceKeys.State, licenseNode.Flags.ToString());
                builder.SetAttribute(infoNode, Licensing5.LicensingKeys.UpdateAndLicenceKeys.Co, licenseNode.Count.ToString());
            }
        }

        /// <summary>
        /// Copies the imported file's InstProducts node when both the file and the node exist.
        /// </summary>
        internal void AppendImportedProducts(XmlNode parent)
        {
            if (ImportedDocument != null)
            {
                XmlNode xmlNode = ImportedDocument.DocumentElement.SelectSingleNode(LicenseResources.ResourceNames.InstProducts);
                if (xmlNode != null)
                {
                    parent.AppendChild(parent.OwnerDocument.ImportNode(xmlNode, true));
                }
            }
        }

        /// <summary>
        /// Builds the web licence request: one Product element per activatable catalog result, each
        /// stamped with the connection type, current fingerprint and today's date, followed by the
        /// licence entry list.
        /// </summary>
        internal XmlDocument BuildLicenceRequestXml()
        {
            LicenceXml.LicenceXmlBuilder builder = new LicenceXml.LicenceXmlBuilder(Host);
            XmlDocument xmlDocument = builder.CreateLicenceRequest(LicensingCore.LicenseSettings.FctReqWebLic);
            XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(LicensingCore.LicenseSettings.GetRequestNodeName());
            XmlNode productsNode = builder.AddElement(xmlNode, LicenseResources.ResourceNames.Products);
            // Kinds other than Full send RequestProductKey instead of ProductKey.
            string serial = ActivationType == LicenceActivator.ActivationKind.Full ? ProductKey : RequestProductKey;
            builder.SetAttribute(productsNode, Licensing5.LicensingKeys.ProductInfoKeys.SN, serial);
            builder.SetAttribute(productsNode, Licensing5.LicensingKeys.UpdateAndLicenceKeys.ProductCodeText(), ProductCode);
            builder.SetAttribute(productsNode, Licensing5.LicensingKeys.UpdateAndLicenceKeys.ExpiryDateText(), UserName);
            builder.SetAttribute(productsNode, Licensing5.LicensingKeys.UpdateAndLicenceKeys.ServerAddressText(), UserCompany);
            builder.SetAttribute(productsNode, Licensing5.LicensingKeys.UpdateAndLicenceKeys.ServerPortText(), UserEmail);
            if (IsOnline)
            {
                builder.SetAttribute(productsNode, Licensing5.LicensingKeys.UpdateAndLicenceKeys.Version, LicenceVersion);
                builder.SetAttribute(productsNode, Licensing5.LicensingKeys.UpdateAndLicenceKeys.ActivationKeyText(), LicenceFormat);
                builder.SetAttribute(productsNode, Licensing5.LicensingKeys.UpdateAndLicenceKeys.ActivationCodeText(), MaxLicenceCount);
            }
            List<ProductTree.ProductNode> list = ProductCatalog.GetResults();
            for (int index = 0; index < list.Count; index++)
            {
                ProductTree.ProductNode product = list[index];
                if ((product.StateFlags & 4096u) != 0u)
                {
                    XmlNode productNode = builder.AddElement(productsNode, LicenseResources.ResourceNames.Product);
                    builder.SetAttribute(productNode, Licensing5.LicensingKeys.ModuleKeys.ID, product.Year.ToString());
                    builder.SetAttribute(productNode, Licensing5.LicensingKeys.ModuleKeys.MV, product.Month.ToString());
                    builder.SetAttribute(productNode, Licensing5.LicensingKeys.ModuleKeys.SV, product.Day.ToString());
                    builder.SetAttribute(productNode, Licensing5.LicensingKeys.ProductInfoKeys.LN, product.Note);
                    builder.SetAttribute(productNode, Licensing5.LicensingKeys.ProductInfoKeys.FPS, ConnectionType);
                    builder.SetAttribute(productNode, Licensing5.LicensingKeys.ProductInfoKeys.FP, GetFingerprint());
                    // The date is formatted for each product at the moment it is written.
                    string date = Crypto.FormatDateForSpecificCulture(DateTime.Now);
                    builder.SetAttribute(productNode, Licensing5.LicensingKeys.ProductInfoKeys.Date, date);
                }
            }
            // Licence entries are always appended here, regardless of the online flag.
            AppendLnInfos(productsNode);
            return xmlDocument;
        }

        /// <summary>
        /// Sends the store-root and config-root nodes of LicenceDocument to the service as an
        /// import request; nothing is sent when the store-root query returns null.
        /// </summary>
        internal void WriteLicenceDocument()
        {
            XmlNodeList xmlNodeList = LicenceDocument.DocumentElement.SelectNodes(LicenseResources.ResourceNames.GetStoreRoot());
            XmlNodeList xmlNodeList2 = LicenceDocument.DocumentElement.SelectNodes(LicenseResources.ResourceNames.GetConfigRoot());
            if (xmlNodeList != null)
            {
                LicenceNodeCount = xmlNodeList.Count;
                LicenceXml.LicenceXmlBuilder builder = new LicenceXml.LicenceXmlBuilder(Host);
                XmlDocument xmlDocument = builder.CreateLicenceRequest(LicensingCore.LicenseSettings.ResourceText25());
                XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(LicensingCore.LicenseSettings.GetRequestNodeName());
                XmlNode xmlNode2 = builder.AddElement(xmlNode, LicenseResources.ResourceNames.Licences);
                // The Demo attribute takes the 21840 entry for a Demo activation and the 21834
                // entry otherwise.
                builder.SetAttribute(xmlNode, LicensingCore.LicenseSettings.Demo, (ActivationType == LicenceActivator.ActivationKind.Demo) ? ResourceStrings.StringTable.GetString(21840) : ResourceStrings.StringTable.GetString(21834));
                builder.SetAttribute(xmlNode2, LicensingCore.LicenseSettings.FPS, ConnectionType);
                // Only dongle connections send the fingerprint with the licences.
                if (ConnectionType.Equals(Labels2.LabelText.GetFooter()))
                {
                    builder.SetAttribute(xmlNode2, LicensingCore.LicenseSettings.Fingerprint, ResolveFingerprint());
                }
                for (int index = 0; index < xmlNodeList.Count; index++)
                {
                    xmlNode2.AppendChild(xmlDocument.ImportNode(xmlNodeList[index], true));
                }
                if (xmlNodeList2 != null)
                {
                    for (int index = 0; index < xmlNodeList2.Count; index++)
                    {
                        xmlNode2.AppendChild(xmlDocument.ImportNode(xmlNodeList2[index], true));
                    }
                }
                // The reply is not examined.
                Launcher.Startup2.GetSoapClient().Call(xmlDocument);
            }
        }

        /// <summary>
        /// Sends a deactivation request built by BuildActivationRequest and reports success as
        /// true; an exception is logged with its message and gives false instead of propagating.
        /// </summary>
        internal bool TryDeactivate()
        {
            bool result = false;
            try
            {
                Launcher.Startup2.LogEvent(1508, "");
                XmlDocument request = BuildActivationRequest(this, LicensingCore.LicenseSettings.FctDelDeactLic);
                Launcher.Startup2.GetSoapClient().Call(request);
                result = true;
            }
            catch (Exception ex)
            {
                Launcher.Startup2.LogEvent(-1, ResourceStrings.StringTable.GetString(1176) + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Sends the user details, activation kind, product key, product code, a fixed status
        /// marker and edition, together with the connection type, for the given licence file.
        /// </summary>
        internal void SubmitUserRegistration(string licencePath)
        {
            LicenceXml.LicenceXmlBuilder builder = new LicenceXml.LicenceXmlBuilder(Host);
            XmlDocument xmlDocument = builder.CreateLicenceRequest(LicensingCore.LicenseSettings.ResourceText10());
            XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(LicensingCore.LicenseSettings.GetRequestNodeName());
            builder.SetAttribute(xmlNode, LicensingCore.LicenseSettings.ResourceText24(), licencePath);
            XmlNode xmlNode2 = builder.AddElement(xmlNode, LicenseResources.ResourceNames.UserData);
            builder.SetAttribute(xmlNode2, Licensing5.LicensingKeys.UpdateAndLicenceKeys.ExpiryDateText(), UserName);
            builder.SetAttribute(xmlNode2, Licensing5.LicensingKeys.UpdateAndLicenceKeys.ServerAddressText(), UserCompany);
            builder.SetAttribute(xmlNode2, Licensing5.LicensingKeys.UpdateAndLicenceKeys.ServerPortText(), UserEmail);
            // The kind text defaults to the Demo value, so kinds other than Full and Subscription
            // are reported as Demo.
            string kindText = ResourceStrings.StringTable.GetString(21840);
            switch (ActivationType)
            {
                case LicenceActivator.ActivationKind.Demo:
                    kindText = ResourceStrings.StringTable.GetString(21840);
                    break;
                case LicenceActivator.ActivationKind.Full:
                    kindText = ResourceStrings.StringTable.GetString(21882);
                    break;
                case LicenceActivator.ActivationKind.Subscription:
                    kindText = ResourceStrings.StringTable.GetString(21928);
                    break;
            }
            builder.SetAttribute(xmlNode2, Licensing5.LicensingKeys.UpdateAndLicenceKeys.ProxyUserText(), kindText);
            builder.SetAttribute(xmlNode2, Licensing5.LicensingKeys.UpdateAndLicenceKeys.ProxyPortText(), ProductKey);
            builder.SetAttribute(xmlNode2, Licensing5.LicensingKeys.UpdateAndLicenceKeys.ProductCodeText(), ProductCode);
            // This status marker is the same one ValidateLicenceFile treats as a file without
            // licence entries.
            builder.SetAttribute(xmlNode2, Licensing5.LicensingKeys.UpdateAndLicenceKeys.StatusText(), ResourceStrings.StringTable.GetString(36852));
            builder.SetAttribute(xmlNode2, Licensing5.LicensingKeys.UpdateAndLicenceKeys.ProxyDomainText(), ProductEdition);
            XmlNode xmlNode3 = builder.AddElement(xmlNode, LicenseResources.ResourceNames.Fingerprint);
            // The fingerprint element carries the fingerprint only for a dongle; a machine
            // connection sends the title label alone.
            if (ConnectionType.Equals(Labels2.LabelText.GetFooter()))
            {
                builder.SetAttribute(xmlNode3, Licensing5.LicensingKeys.ProductInfoKeys.FPS, Labels2.LabelText.GetFooter());
                builder.SetAttribute(xmlNode3, Licensing5.LicensingKeys.ProductInfoKeys.FP, ResolveFingerprint());
            }
            else
            {
                builder.SetAttribute(xmlNode3, Licensing5.LicensingKeys.ProductInfoKeys.FPS, Labels2.LabelText.GetTitle());
            }
            Launcher.Startup2.GetSoapClient().Call(xmlDocument);
        }

        /// <summary>
        /// Rewrites the licence file as a signed document holding a UTC timestamp, the licence and
        /// config nodes of LicenceDocument, and the fingerprint node of the existing file. Any
        /// failure is swallowed and ExportState keeps its previous value.
        /// </summary>
        internal void ExportLicenceFile()
        {
            try
            {
                // A copy of the existing file is kept under a string-table suffix, overwriting an
                // earlier copy, before the file is replaced.
                string backupPath = LicenceFilePath + ResourceStrings.StringTable.GetString(36864);
                if (File.Exists(LicenceFilePath))
                {
                    File.Copy(LicenceFilePath, backupPath, true);
                }
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, external entities and DTD references in the file are not
                // fetched while loading.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(LicenceFilePath);
                XmlDocument xmlDocument2 = new XmlDocument();
                XmlDeclaration newChild = null;
                newChild = xmlDocument2.CreateXmlDeclaration(LicenceXml.LicenceXmlBuilder.Version, LicenceXml.LicenceXmlBuilder.Encoding(), null);
                xmlDocument2.AppendChild(newChild);
                XmlElement xmlElement = xmlDocument2.CreateElement(LicenseResources.ResourceNames.Licences);
                xmlDocument2.AppendChild(xmlElement);
                // The timestamp is UTC written with the invariant culture, the form
                // ValidateLicenceFile parses for its acceptance window.
                DateTime dateTime = DateTime.Now.ToUniversalTime();
                XmlAttribute xmlAttribute = xmlDocument2.CreateAttribute(Licensing5.LicensingKeys.UpdateAndLicenceKeys.TS);
                xmlAttribute.Value = dateTime.ToString(CultureInfo.InvariantCulture);
                xmlElement.Attributes.Append(xmlAttribute);
                XmlNodeList xmlNodeList = LicenceDocument.DocumentElement.SelectNodes(LicenseResources.ResourceNames.GetStoreRoot());
                // The count becomes 0 when the query returns null.
                LicenceNodeCount = ((xmlNodeList != null) ? xmlNodeList.Count : 0);
                if (xmlNodeList != null && xmlNodeList.Count > 0)
                {
                    for (int index = 0; index < xmlNodeList.Count; index++)
                    {
                        xmlElement.AppendChild(xmlDocument2.ImportNode(xmlNodeList[index], true));
                    }
                }
                XmlNodeList xmlNodeList2 = LicenceDocument.DocumentElement.SelectNodes(LicenseResources.ResourceNames.GetConfigRoot());
                if (xmlNodeList2 != null && xmlNodeList2.Count > 0)
                {
                    for (int index = 0; index < xmlNodeList2.Count; index++)
                    {
                        xmlElement.AppendChild(xmlDocument2.ImportNode(xmlNodeList2[index], true));
                    }
                }
                // The fingerprint node comes from the file being replaced, not from
                // LicenceDocument, so the exported file keeps its original fingerprint.
                XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(LicenseResources.ResourceNames.Fingerprint);
                if (xmlNode != null)
                {
                    xmlElement.AppendChild(xmlDocument2.ImportNode(xmlNode, true));
                }
                // The document is signed last, after every node has been added, so the signature
                // covers the full content.
                XmlCrypto.CryptoHelper.SignXml(ref xmlDocument2);
                xmlDocument2.Save(LicenceFilePath);
                ExportState = LicenceActivator.ExportStatus.Exported;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads and signature-checks a licence file, taking over its connection type, fingerprint,
        /// root values and user details; on any failure IsLicenceLoaded is false and the exception
        /// is rethrown.
        /// </summary>
        internal void LoadLicenceFile(string path)
        {
            try
            {
                // Path, fingerprint and imported document are cleared first, so a failed load
                // leaves none of a previous file's values behind.
                IsLicenceLoaded = false;
                LicenceFilePath = "";
                Fingerprint = "";
                ImportedDocument = null;
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(path);
                try
                {
                    // Signature errors of a known kind are rethrown with a localised message; an
                    // unknown kind gives an exception with an empty message.
                    XmlCrypto.CryptoHelper.VerifyXmlSignature(ref xmlDocument);
                }
                catch (CodecErrors.CodecException ex)
                {
                    switch (ex.kind)
                    {
                        case CodecErrors.CodecException.ErrorKind.KeyImportFailed:
                            throw new Exception(miroTor.Properties.Resources.ErrMsg_ImportKey);
                        case CodecErrors.CodecException.ErrorKind.SignatureMissing:
                            throw new Exception(miroTor.Properties.Resources.ErrMsg_SignaturMissing);
                        case CodecErrors.CodecException.ErrorKind.SignatureInvalid:
                            throw new Exception(miroTor.Properties.Resources.ErrMsg_Signatur);
                        default:
                            throw new Exception("");
                    }
                }
                // The document is kept as soon as its signature passes, before the fingerprint
                // node is checked.
                ImportedDocument = xmlDocument;
                // Each root value starts from a string-table default and is replaced only when the
                // attribute is present and readable.
                LicenceVersion = ResourceStrings.StringTable.GetString(36876);
                if (xmlDocument.DocumentElement.Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.Version] != null)
                {
                    try
                    {
                        LicenceVersion = xmlDocument.DocumentElement.Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.Version].Value;
                    }
                    catch
                    {
                        LicenceVersion = ResourceStrings.StringTable.GetString(36876);
                    }
                }
                LicenceFormat = ResourceStrings.StringTable.GetString(21834);
                if (xmlDocument.DocumentElement.Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.ActivationKeyText()] != null)
                {
                    try
                    {
                        LicenceFormat = xmlDocument.DocumentElement.Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.ActivationKeyText()].Value;
                    }
                    catch
                    {
                        LicenceFormat = ResourceStrings.StringTable.GetString(21834);
                    }
                }
                MaxLicenceCount = ResourceStrings.StringTable.GetString(21834);
                if (xmlDocument.DocumentElement.Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.ActivationCodeText()] != null)
                {
                    try
                    {
                        int value = int.Parse(xmlDocument.DocumentElement.Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.ActivationCodeText()].Value, CultureInfo.InvariantCulture);
                        // The stored count is the smaller of the file's number and
                        // Constants.Defaults.DefaultDepth; a non-numeric value keeps the default.
                        int num = Math.Min(Constants.Defaults.DefaultDepth, value);
                        MaxLicenceCount = num.ToString();
                    }
                    catch
                    {
                        MaxLicenceCount = ResourceStrings.StringTable.GetString(21834);
                    }
                }
                // A file without a fingerprint node, or with a node lacking either attribute, is
                // rejected.
                XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(LicenseResources.ResourceNames.Fingerprint);
                if (xmlNode == null)
                {
                    throw new Exception(miroTor.Properties.Resources.ErrMsg_FingerPrintNotFound);
                }
                try
                {
                    // After this the online ResolveFingerprint returns the file's fingerprint, and
                    // ConnectionType selects the dongle or machine path from the file's value.
                    ConnectionType = xmlNode.Attributes[Licensing5.LicensingKeys.ProductInfoKeys.FPS].Value;
                    Fingerprint = xmlNode.Attributes[Licensing5.LicensingKeys.ProductInfoKeys.FP].Value;
                }
                catch
                {
                    throw new Exception(miroTor.Properties.Resources.ErrMsg_FingerPrintNotLoaded);
                }
                // The file counts as loaded from here on; user data below is optional.
                LicenceFilePath = path;
                IsLicenceLoaded = true;
                // User data is read attribute by attribute; a missing one stops reading, leaving
                // the values already assigned in place.
                XmlNode xmlNode2 = xmlDocument.DocumentElement.SelectSingleNode(LicenseResources.ResourceNames.UserData);
                if (xmlNode2 != null)
                {
                    try
                    {
                        UserName = xmlNode2.Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.ExpiryDateText()].Value.ToString();
                        UserCompany = xmlNode2.Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.ServerAddressText()].Value.ToString();
                        UserEmail = xmlNode2.Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.ServerPortText()].Value.ToString();
                        // The kind text maps to Demo, Full or Subscription; anything else becomes
                        // Demo.
                        string text = xmlNode2.Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.ProxyUserText()].Value.ToString();
                        if (text.Equals(ResourceStrings.StringTable.GetString(21840)))
                        {
                            ActivationType = LicenceActivator.ActivationKind.Demo;
                        }
                        else if (text.Equals(ResourceStrings.StringTable.GetString(21882)))
                        {
                            ActivationType = LicenceActivator.ActivationKind.Full;
                        }
                        else if (text.Equals(ResourceStrings.StringTable.GetString(21928)))
                        {
                            ActivationType = LicenceActivator.ActivationKind.Subscription;
                        }
                        else
                        {
                            ActivationType = LicenceActivator.ActivationKind.Demo;
                        }
                        ProductKey = xmlNode2.Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.ProxyPortText()].Value.ToString();
                        ProductCode = xmlNode2.Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.ProductCodeText()].Value.ToString();
                        // A missing edition attribute keeps the current ProductEdition.
                        try
                        {
                            if (xmlNode2.Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.ProxyDomainText()] != null)
                            {
                                ProductEdition = xmlNode2.Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.ProxyDomainText()].Value.ToString();
                            }
                        }
                        catch
                        {
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
                // The flag is cleared again because failures after the fingerprint check can occur
                // once it has been set.
                IsLicenceLoaded = false;
                throw;
            }
        }

        /// <summary>
        /// Checks a licence file before import and sends its licences to the service. The order is:
        /// signature, registration status marker, timestamp window, fingerprint presence,
        /// fingerprint match against a dongle or this machine, then the import request. Each failed
        /// check throws an exception with a localised message.
        /// </summary>
        internal void ValidateLicenceFile(string path)
        {
            XmlAttribute xmlAttribute = null;
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(path);
            try
            {
                XmlCrypto.CryptoHelper.VerifyXmlSignature(ref xmlDocument);
            }
            catch (CodecErrors.CodecException ex)
            {
                switch (ex.kind)
                {
                    case CodecErrors.CodecException.ErrorKind.KeyImportFailed:
                        throw new Exception(miroTor.Properties.Resources.ErrMsg_ImportKey);
                    case CodecErrors.CodecException.ErrorKind.SignatureMissing:
                        throw new Exception(miroTor.Properties.Resources.ErrMsg_SignaturMissing);
                    case CodecErrors.CodecException.ErrorKind.SignatureInvalid:
                        throw new Exception(miroTor.Properties.Resources.ErrMsg_Signatur);
                    default:
                        throw new Exception("");
                }
            }
            // A file whose user data carry the status marker SubmitUserRegistration writes is
            // rejected as having no licence entries.
            XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(LicenseResources.ResourceNames.UserData);
            if (xmlNode != null)
            {
                string text = "";
                try
                {
                    if (xmlNode.Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.StatusText()].Value != null)
                    {
                        text = xmlNode.Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.StatusText()].Value;
                    }
                }
                catch
                {
                }
                if (text.Equals(ResourceStrings.StringTable.GetString(36852)))
                {
                    throw new Exception(miroTor.Properties.Resources.ErrMsg_NoLicenceEntries);
                }
            }
            // A file without a timestamp skips this check, and an unparsable timestamp is accepted
            // because the flag stays true.
            if (xmlDocument.DocumentElement.Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.TS] != null)
            {
                bool flag = true;
                try
                {
                    xmlAttribute = xmlDocument.DocumentElement.Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.TS];
                    DateTime dateTime = DateTime.Parse(xmlAttribute.Value, CultureInfo.InvariantCulture);
                    DateTime latest = dateTime.AddDays(7.0);
                    DateTime earliest = dateTime.AddDays(-2.0);
                    DateTime now = DateTime.Now.ToUniversalTime();
                    // Accepted from two days before to seven days after the stamp: a stamp of the
                    // 10th at 12:00 UTC allows the 8th at 12:00 through the 17th at 12:00.
                    flag = (earliest <= now && now <= latest);
                }
                catch
                {
                }
                if (!flag)
                {
                    throw new Exception(miroTor.Properties.Resources.ErrMsg_ActivationFileIsExpiered);
                }
            }
            // Both values must be present; any failure here is reported as a fingerprint that
            // could not be loaded.
            string fingerprint = "";
            string fingerprintSource = null;
            try
            {
                XmlNode xmlNode2 = xmlDocument.DocumentElement.SelectSingleNode(LicenseResources.ResourceNames.Fingerprint);
                if (xmlNode2 == null)
                {
                    throw new Exception("");
                }
                fingerprint = xmlNode2.Attributes[Licensing5.LicensingKeys.ProductInfoKeys.FP].Value;
                xmlAttribute = xmlNode2.Attributes[LicensingCore.LicenseSettings.FPS];
                if (xmlAttribute == null)
                {
                    throw new Exception("");
                }
                fingerprintSource = xmlAttribute.Value;
            }
            catch
            {
                throw new Exception(miroTor.Properties.Resources.ErrMsg_FingerPrintNotLoaded);
            }
            // A dongle fingerprint must match one of the dongles the service reports now; any
            // other source is checked by the main frame with argument 2.
            if (fingerprintSource.Equals(Labels2.LabelText.GetFooter()))
            {
                // Reloading replaces Dongles and resets DongleIndex to 0.
                List<LicenceActivator.DongleInfo> list = LoadDongles();
                bool found = false;
                for (int index = 0; index < list.Count && !found; index++)
                {
                    found = list[index].DongleFingerprint.Equals(fingerprint);
                }
                if (!found)
                {
                    throw new Exception(miroTor.Properties.Resources.ErrMsg_DongleNotAvailable);
                }
            }
            else if (!miroTor.miroTorMainFrame.SendActivationRequest(fingerprint, 2))
            {
                throw new Exception(miroTor.Properties.Resources.ErrMsg_FingerPrintIncorrect);
            }
            XmlNodeList xmlNodeList = xmlDocument.DocumentElement.SelectNodes(LicenseResources.ResourceNames.GetStoreRoot());
            XmlNodeList xmlNodeList2 = xmlDocument.DocumentElement.SelectNodes(LicenseResources.ResourceNames.GetConfigRoot());
            // The import request is sent when either query returned a list, even an empty one.
            if (xmlNodeList != null || xmlNodeList2 != null)
            {
                bool isDemo = false;
                if (xmlNodeList != null)
                {
                    for (int index = 0; index < xmlNodeList.Count; index++)
                    {
                        try
                        {
                            string type = xmlNodeList[index].Attributes[Licensing5.LicensingKeys.ProductInfoKeys.Type].Value;
                            // The Demo attribute is set when any licence node's type equals either
                            // of two string-table values; nodes without a type are ignored.
                            isDemo |= (type.Equals(ResourceStrings.StringTable.GetString(6414)) || type.Equals(ResourceStrings.StringTable.GetString(6440)));
                        }
                        catch
                        {
                        }
                    }
                }
                LicenceXml.LicenceXmlBuilder builder = new LicenceXml.LicenceXmlBuilder(Host);
                // The request carries the file's own fingerprint and source, not the activator's
                // current ones.
                XmlDocument xmlDocument2 = builder.CreateLicenceRequest(LicensingCore.LicenseSettings.ResourceText25());
                XmlNode xmlNode3 = xmlDocument2.DocumentElement.SelectSingleNode(LicensingCore.LicenseSettings.GetRequestNodeName());
                builder.SetAttribute(xmlNode3, LicensingCore.LicenseSettings.Demo, isDemo ? ResourceStrings.StringTable.GetString(21840) : ResourceStrings.StringTable.GetString(21834));
                XmlNode xmlNode4 = builder.AddElement(xmlNode3, LicenseResources.ResourceNames.Licences);
                builder.SetAttribute(xmlNode4, LicensingCore.LicenseSettings.FPS, fingerprintSource);
                builder.SetAttribute(xmlNode4, LicensingCore.LicenseSettings.Fingerprint, fingerprint);
                if (xmlNodeList != null)
                {
                    for (int index = 0; index < xmlNodeList.Count; index++)
                    {
                        xmlNode4.AppendChild(xmlDocument2.ImportNode(xmlNodeList[index], true));
                    }
                }
                if (xmlNodeList2 != null)
                {
                    for (int index = 0; index < xmlNodeList2.Count; index++)
                    {
                        xmlNode4.AppendChild(xmlDocument2.ImportNode(xmlNodeList2[index], true));
                    }
                }
                Launcher.Startup2.GetSoapClient().Call(xmlDocument2);
            }
            // This check comes after the import call, so a file with config nodes but no licence
            // nodes is still sent before it is rejected.
            if (xmlNodeList == null || xmlNodeList.Count == 0)
            {
                throw new Exception(miroTor.Properties.Resources.ErrMsg_NoLicenceEntries);
            }
        }
    }
}
