using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;
using App.Config;
using App.Import;
using App.Licensing;
using App.Output;
using App.Records;
using App.Sessions;
using App.Watching;
using Constants;
using ExpiryNotices;
using ExpiryReminders;
using FileLogging;
using LicenseReporting;
using Licensing3;
using Logging;
using PeerSync;
using Queue;
using SettingsSync;
using TaskScheduling;
using XmlProcessing;
using XmlTransforms;

namespace App.Configuration2
{
    /// <summary>
    /// The dispatcher's core: construction, the step from a request document to the handler of
    /// its command, the poll timer behind the Refresh cycle and the session workers.
    /// </summary>
    internal partial class AsyncInvoker : App.Settings.LogWriterBase
    {
        /// <summary>The time the next Refresh loads the licences for: the start date the dongle scan compares.</summary>
        internal DateTime fpsHq9mn7T { get => StartDate; set => StartDate = value; }
        /// <summary>The user-count limit the licence readers check entries against; no file sets it.</summary>
        internal int w4GHm0UGIL;
        private Timer pollTimer;
        /// <summary>
        /// Set by PausePolling and cleared only by StopPollTimer. While it is set, timer ticks do
        /// nothing.
        /// </summary>
        private bool pollingPaused;

        internal AsyncInvoker(ILicenceInfo info)
        {
            Owner = new object();
            Entries = new List<MessageNode>();
            CurrentTime = DateTime.MinValue;
            EndDate = DateTime.MinValue;
            fpsHq9mn7T = DateTime.MinValue;
            logger = new FileLogWriter();
            Context = info;
            ConfigSource = new LicenseXmlWriter((ILogger)logger);
            IsLicensed = true;
            // All three static references point to the most recently constructed dispatcher.
            instance = this;
            SharedState = this;
            Instance = this;
        }

        /// <summary>
        /// Answers one request: the command named on the request's function node goes to its
        /// handler, and the handler's document is the reply. A request that fails or names no known
        /// command gets an empty reply.
        /// </summary>
        internal byte[] Call(byte[] request)
        {
            XmlDocument reply = null;
            try
            {
                // Runs before every request. Its last step, Initialize, creates each worker and
                // the timer only when it is still null.
                RunSyncCycle();
                XmlDocument document = new XmlDocument();
                // With no resolver, a DTD or external entity in the request is not fetched.
                document.XmlResolver = null;
                document.Load(new MemoryStream(request));
                // With no matching node or no name attribute, the access below throws, and the
                // catch turns that into an empty reply.
                XmlNode fct = (XmlNode)SelectFirstNode(GetDocumentRoot(document), GetDefaultKey());
                // The start time is set before the handler runs, so Refresh work uses the time of
                // this request.
                SetStartTime(GetNow());
                reply = HandleCommand(fct.Attributes[LicenseStatus.Name].Value, fct);
            }
            catch (Exception ex)
            {
                ((FileLogWriter)logger).FlushPending(-1, (string)JoinStrings(Localization2.ResourceLookup.RVJCSRliqt(1072), GetExceptionMessage(ex)));
                // A failed web exchange reaches the host as the exception whose message its views
                // show.
                if (ex is Errors.DeviceException)
                    throw;
            }
            // Also reached for a command HandleCommand does not know, since it returns null for
            // those.
            if (reply == null)
            {
                return new byte[0];
            }
            MemoryStream output = new MemoryStream();
            reply.Save(output);
            return output.ToArray();
        }

        /// <summary>
        /// Names are checked in order and the first match wins. Anything unlisted goes on to the
        /// web request types, and anything else gets null.
        /// </summary>
        private XmlDocument HandleCommand(string name, XmlNode fct)
        {
            if (name == LicenseStatus.FctGetNetCfg) return WriteNetworkSettings(BuildAttributedDocument());
            if (name == LicenseStatus.FctSetNetCfg) { LoadProxySettings(fct); return BuildAttributedDocument(); }
            // Storing a licence: the new licences are merged, the ones listed for removal are
            // taken out of the licence file.
            if (name == LicenseStatus.UpdateLicense || name == LicenseStatus.ReadOwnerAlias()) { ProcessLicenses(fct); return ((LicenseXmlWriter)ConfigSource).ParseXml(name); }
            if (name == LicenseStatus.FctDelDeactLic) { RemoveLicenses(fct); return ((LicenseXmlWriter)ConfigSource).ParseXml(name); }
            if (name == LicenseStatus.FctDelNetUser) { RemoveNetUsers(fct); return ((LicenseXmlWriter)ConfigSource).ParseXml(name); }
            if (name == LicenseStatus.ReadExtraEntry()) { ExportRequestFile(fct); return ((LicenseXmlWriter)ConfigSource).ParseXml(name); }
            // The activity check: no file says when it would object, so its reply carries no objection.
            if (name == LicenseStatus.ReadLeaseTerm()) return ((LicenseXmlWriter)ConfigSource).ParseXml(name);
            if (name == LicenseStatus.FctGetLic) return (XmlDocument)GetLockedValue(Catalog);
            if (name == LicenseStatus.FctGetProdLic) return (XmlDocument)GetSyncValue(Catalog);
            if (name == LicenseStatus.FctGetLicKeys) return BuildTaskDocument(fct);
            if (name == LicenseStatus.FctGetLicForActCheck) return LoadProducts(fct);
            if (name == LicenseStatus.FctGetProdForActCheck) return ParseLicenseDocument(fct);
            if (name == LicenseStatus.FetchFingerprint) return LoadRootDocument();
            if (name == LicenseStatus.CompareFingerprint) return ConvertNodeToDocument(fct);
            if (name == LicenseStatus.FctInstProd) return ((LicenseDocumentBuilder)Catalog).CreateProductLicenseXml();
            if (name == LicenseStatus.FctInstProdAndSP) return ((LicenseDocumentBuilder)Catalog).CreateLicenseStateXml();
            if (name == LicenseStatus.FctInstProdAndSP32) return ((LicenseDocumentBuilder)Catalog).CreateProductPartsXml();
            if (name == LicenseStatus.FctInstProdAndSP64) return ((LicenseDocumentBuilder)Catalog).CreateSubscriptionXml();
            if (name == LicenseStatus.FctWellKnownProducts) return ((LicenseDocumentBuilder)Catalog).CreateWellKnownProductsXml();
            if (name == LicenseStatus.FctGetNetSvcLic) return BuildConfigDocument();
            if (name == LicenseStatus.FctGetNetLicState) return LoadXmlDocument(1);
            if (name == LicenseStatus.FctGetDongles) return FctGetDongles();
            if (name == LicenseStatus.FctWMIstate) return new SystemInfo.SystemInfoCollector((ILogger)logger).BuildWmiDocument();
            if (name == LicenseStatus.ReadUpgradeCode()) return new SystemInfo.SystemInfoCollector((ILogger)logger).BuildInfoDocument();
            if (name == LicenseStatus.ReadActivationToken()) return new SystemInfo.SystemInfoCollector((ILogger)logger).BuildDocumentFromNode(fct);
            string requestType = GetWebRequestType(name);
            if (requestType != null)
            {
                // The function node, with its attributes and children, is the document the web
                // exchange signs and sends.
                XmlDocument webRequest = new XmlDocument();
                // ImportNode copies the node deeply, so the incoming request document is not
                // changed by signing.
                webRequest.AppendChild(webRequest.ImportNode(fct, true));
                XmlDocument webReply = ((IXmlTransform)Signature).Transform(webRequest, requestType);
                // When the transform gives no reply, the command's status document is returned
                // instead.
                return webReply != null ? webReply : ((LicenseXmlWriter)ConfigSource).ParseXml(name);
            }
            return null;
        }

        private static string GetWebRequestType(string name)
        {
            if (name == LicenseStatus.FctReqWebLic) return App.Licensing2.LicenseProvider.GetLic;
            if (name == LicenseStatus.FctReqWebProd) return App.Licensing2.LicenseProvider.GetProd;
            if (name == LicenseStatus.FctReqWebDeacLic) return App.Licensing2.LicenseProvider.DeacLic;
            if (name == LicenseStatus.FctReqWebTS) return App.Licensing2.LicenseProvider.GetDemoInfo;
            if (name == LicenseStatus.FctReqWebUpdates) return App.Licensing2.LicenseProvider.GetUpdates;
            if (name == LicenseStatus.FctReqWebDLUpdate) return App.Licensing2.LicenseProvider.DLUpdate;
            if (name == LicenseStatus.FctReqWebCustLicInfo) return App.Licensing2.LicenseProvider.CustLicInfo;
            if (name == LicenseStatus.FctReqWebCustReports) return App.Licensing2.LicenseProvider.CustLicReports;
            return null;
        }

        /// <summary>
        /// Starts the session workers and the first Refresh; the last step of RunSyncCycle.
        /// </summary>
        internal void Initialize()
        {
            // Each worker is created once, and later calls keep the existing instances.
            if (Gate == null)
                Gate = new ExpiryMonitor((ILogger)logger, this, (ILicenceInfo)Context, (IClock)Context2, (IQueue)BufferPoolRef);
            if (PendingQueue == null)
                PendingQueue = new ChangeWatcher((ILogger)logger, this, (IClock)Context2);
            if (SecondaryRefresh == null)
                SecondaryRefresh = new PeerSyncWorker((ILogger)logger, this, (IClock)Context2);
            if (pollTimer == null)
                pollTimer = new Timer(OnPollTimer, null, Timeout.Infinite, Timeout.Infinite);
            Target = pollTimer;
            AppDomain.CurrentDomain.ProcessExit += HandleShutdown;
            // A zero delay fires the callback at once on a pool thread. It fires only once,
            // because the period is infinite.
            Reconfigure(TimeSpan.Zero, false);
        }

        private void OnPollTimer(object state)
        {
            // Runs on a thread pool thread. A tick skipped while paused is not rescheduled.
            if (!pollingPaused)
                SetStartTime(GetNow());
        }

        /// <summary>Sets the poll timer to run a Refresh after the delay, or runs it now.</summary>
        internal void Reconfigure(TimeSpan delay, bool now)
        {
            // With now set, the tick runs on the caller's thread and still honours the pause.
            if (now)
                OnPollTimer(null);
            else
                pollTimer?.Change(delay, Timeout.InfiniteTimeSpan);
        }

        internal void PausePolling() => pollingPaused = true;

        internal void StopPollTimer()
        {
            // Clears the pause but leaves the timer disarmed, so polling resumes only at the next
            // Reconfigure.
            pollingPaused = false;
            pollTimer?.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>Tells the host that the licences changed: 200 is the code its callback refreshes on.</summary>
        internal void RaiseHeartbeat() => StartAsync(200);

        /// <summary>
        /// Hands the expiry date of every loaded licence to the reminder worker. No file says
        /// which entries the change worker watches, so it is handed none. The workers get them on
        /// the thread pool: Refresh calls this under Owner, and the reminder worker calls it under
        /// its own list's lock, which its ApplyItems takes.
        /// </summary>
        internal void FlushPending()
        {
            List<ExpiryNotice> notices = new List<ExpiryNotice>();
            // Notices are gathered under Owner and handed on after the lock is released. This
            // keeps the workers' own locks from being taken while Owner is held.
            lock (Owner)
            {
                foreach (MessageNode entry in Entries)
                {
                    // Entries with no end date, marked by MinValue, get no notice.
                    if (entry.GetEndDate() != DateTime.MinValue)
                        notices.Add(new ExpiryNotice(entry.ProdName, entry.GetLevel(), entry.GetRank(), entry.GetTier(), -1, entry.GetEndDate()));
                }
            }
            // A worker that is still null is skipped by the ?. operator.
            ThreadPool.QueueUserWorkItem(state =>
            {
                ((WorkerSessionBase)Gate)?.ApplyItems(notices);
                ((WorkerSessionBase)PendingQueue)?.ApplyItems(new List<ExpiryNotice>());
            });
        }

        /// <summary>
        /// DelDeactLic: the licences listed under the licences node are taken out of the licence
        /// file of the source the node names; then polling stops and the host hears of it, as for
        /// UpdLic.
        /// </summary>
        internal void RemoveLicenses(XmlNode e)
        {
            // Paused first, so no tick starts a Refresh while licences are being removed.
            PausePolling();
            XmlNode licences = (XmlNode)SelectFirstNode(e, LicenceCatalog.Licences);
            // Without a licences node nothing is removed, but polling still stops and the host is
            // still told.
            ImportTaskBase source = licences != null ? ((RecurringTaskList)ChangeNotifierRef).ParseItem(e) : null;
            source?.ReadFieldNodes((XmlNodeList)SelectNodeList(licences, GetSettingsProvider()));
            StopPollTimer();
            RaiseHeartbeat();
        }

        /// <summary>
        /// DelNetUser: the users its LDel entries name (address, process, licence id, major and
        /// sub version) are dropped at the network licence server, whose licences are then fetched
        /// again.
        /// </summary>
        internal void RemoveNetUsers(XmlNode e)
        {
            List<string[]> users = new List<string[]>();
            foreach (XmlNode entry in e.SelectNodes(LicenseStatus.LDel))
                users.Add(new[] { entry.Attributes[LicenseStatus.LDelIP]?.Value, entry.Attributes[LicenseStatus.LDelPID]?.Value, entry.Attributes[LicenseStatus.LDelID]?.Value, entry.Attributes[LicenseStatus.LDelMV]?.Value, entry.Attributes[LicenseStatus.LDelSV]?.Value });
            ((PeerSyncWorker)SecondaryRefresh).RemoveUsers(users);
            ((PeerSyncWorker)SecondaryRefresh).Synchronize();
            RaiseHeartbeat();
        }

        /// <summary>
        /// GetNetCfg: the server and proxy settings, under the names SetNetCfg reads them from
        /// (LoadProxySettings), on the reply's function node.
        /// </summary>
        private XmlDocument WriteNetworkSettings(XmlDocument document)
        {
            ServiceSettings settings = (ServiceSettings)IsEnabled;
            App.Settings2.IpEndpointSettings config = settings.ServiceConfig;
            XmlNode node = (XmlNode)SelectFirstNode(GetDocumentRoot(document), GetDefaultKey());
            // Name and value alternate, and the loop steps by two, so the array needs an even
            // length: 22 items give 11 attributes.
            object[] pairs =
            {
                GetServerIp(), config.IpAddressRaw, GetServerPort(), config.PortRaw, GetServerEnabled(), config.HostRaw,
                GetServerIpVersion(), GetResourceString(config.IpVersionRaw == AuthModes.AuthMode.IPv6 ? 1712 : 1700),
                GetProxyUsage(), settings.Key, GetProxyAddress(), settings.Token, GetProxyPort(), settings.Secret,
                GetProxyAuth(), settings.ExpectedTag, GetProxyUserName(), settings.FirstPart, GetProxyPassword(), settings.SecondPart,
                GetSecurityProtocol(), settings.MaxProtocol.ToString().ToUpperInvariant()
            };
            App.XmlConfig.XmlHelper helper = new App.XmlConfig.XmlHelper((ILogger)logger);
            for (int i = 0; i < pairs.Length; i += 2)
                SetChildAttribute(helper, node, pairs[i], pairs[i + 1]);
            return document;
        }

        /// <summary>
        /// The request-file export: the user data, the fingerprint and the installed products go,
        /// with the licences of the source the fingerprint names, signed into the file the request
        /// names.
        /// </summary>
        internal void ExportRequestFile(XmlNode e)
        {
            ServiceSettings settings = (ServiceSettings)IsEnabled;
            List<Tuple<string, string>> attributes = new List<Tuple<string, string>>
            {
                Tuple.Create((string)GetProductVersion(), settings.AssemblyVersion),
                Tuple.Create((string)GetProductName(), w4GHm0UGIL.ToString()),
                Tuple.Create((string)GetProductCompany(), Sequence.ToString())
            };
            XmlNode fingerprint = (XmlNode)SelectFirstNode(e, GetPasswordPlaceholder());
            string type = (string)GetNodeValue(GetAttributeValueNode(GetAttributes(fingerprint), GetSecondaryFallbackSetting()));
            string value = ((XmlAttribute)GetAttributeValueNode(GetAttributes(fingerprint), GetSecondaryPassword()))?.Value;
            List<Tuple<string, string>> fields = new List<Tuple<string, string>> { Tuple.Create((string)GetSecondaryFallbackSetting(), type) };
            // The second field is added only when the fingerprint carries that attribute.
            if (value != null)
                fields.Add(Tuple.Create((string)GetSecondaryPassword(), value));
            // A type equal to the current user reads the default source with an empty path. Any
            // other type reads the path named by value.
            ImportTaskBase source = StringEquals(type, GetCurrentUser())
                ? (ImportTaskBase)SetLicenceValue(ChangeNotifierRef, ImportTaskBase.ImportState.Default, "")
                : (ImportTaskBase)SetLicenceValue(ChangeNotifierRef, ImportTaskBase.ImportState.Path, value);
            List<Licensing5.LicenseInfo> installed = ((LicenseDocumentBuilder)Catalog).GetProductLicenses();
            List<List<Tuple<string, string>>> products = new List<List<Tuple<string, string>>>();
            for (int i = 0; i < GetListCount(installed); i++)
                products.Add(new List<Tuple<string, string>> { Tuple.Create((string)GetIdentifier(), installed[i].level.ToString()), Tuple.Create((string)GetMajorVersion(), installed[i].rank.ToString()) });
            // With no source, nothing is written.
            source?.ProcessNode((string)GetNodeValue(GetAttributeValueNode(GetAttributes(e), GetDefaultDomain())), attributes, (XmlNode)SelectFirstNode(e, LicenceCatalog.UserData), fields, products);
        }

        internal override bool TryLog(string p0)
        {
            // A new named mutex is made on every call. WaitOne blocks until this thread owns it.
            instanceMutex = new Mutex(false, p0);
            return ((Mutex)instanceMutex).WaitOne();
        }

        /// <summary>
        /// A mutex is released only by the thread that acquired it, so Log must run on the thread
        /// that called TryLog.
        /// </summary>
        internal override void Log(string p0) => ((Mutex)instanceMutex).ReleaseMutex();

        internal override SystemInventory.SystemInfoCollector CreateSink() => new SystemInventory.SystemInfoCollector((Notifications.INotificationSink)logger);

        private void set_Callback(talveNia.CallBackMethod e) => callback = (talveNia.CallBackMethod)RemoveHandler(callback, e);

        internal sealed class AsyncCallState
        {
            internal int ReasonCode;
            internal AsyncInvoker Owner;

            internal IAsyncResult BeginCallBack()
            {
                // The callback is read once into a local, so a concurrent change cannot leave it
                // null between the check and the call.
                talveNia.CallBackMethod method = Owner.callback;
                return method != null ? method.BeginInvoke(ReasonCode, null, null) : null;
            }
        }

        internal void SetEntryValue(object e, int l, object o) => ((FileLogWriter)e).FlushPending(l, (string)o);
        internal object FormatString(object e, object l) => string.Format((string)e, l);
        internal object GetExceptionMessage(Exception e) => e.Message;
        internal object GetCurrentValue(object e) => ((AppSetup.AppConfigurator)e).GetManifest();
        internal bool IsActivated(object e) => ((AppSetup.AppConfigurator)e).HasManifest();
        internal bool IsValidLicence(object e) => ((AppSetup.AppConfigurator)e).Load();
        internal void CloseSession(object e) => ((WorkerSessionBase)e).ApplyItems(new List<ExpiryNotice>());
        internal void Disconnect(object e) => ((Timer)e).Dispose();
        internal void ReleaseHandle(object e) => ((Cache.Sync.EntrySynchronizer)e).Stop();
        internal bool IsConnected(object e) => ((ExpiryMonitor)e).IsActive;
        internal static void SetSuspended(object e, bool l) => ((ExpiryMonitor)e).IsActive = l;
        internal static bool HasChanges(object e) => ((RecurringTaskList)e).HasChanges();
        internal static void StartMonitor(object e) => ((RecurringTaskList)e).ResetNodes();
        internal static void AddListener(object e, object l) => ((RecurringTaskList)e).AddNode((App.Import.ImportTaskBase)l);
        internal static void RegisterHandler(object e, object l, object o, int x) => ((RecurringTaskList)e).LoadChildren((AsyncInvoker)l, (Repository.IRepository)o, x);
        internal static void ClearItems(object e) => ((List<MessageNode>)e).Clear();
        internal static DateTime GetNow() => DateTime.Now;
        internal static bool IsBefore(DateTime e, DateTime l) => e < l;
        /// <summary>
        /// IsBefore is strict and IsNotAfter includes equal times.
        /// </summary>
        internal static bool IsNotAfter(DateTime e, DateTime l) => e <= l;
        internal static bool AreEqual(object e, object l) => StringEquals(e, l);
        internal static AuthModes.AuthMode GetIpVersion(object e) => ((App.Settings2.IpEndpointSettings)e).IpVersionRaw;
        internal static void Activate(object e) => ((ServiceSettings)e).SaveLicence();
        internal static bool IsLicenceValid(object e) => ((ServiceSettings)e).IsEnabled;
        internal static int GetNodeCount(object e) => ((XmlNodeList)e).Count;
        internal static object GetNodeAt(object e, int l) => ((XmlNodeList)e)[l];
        internal static object GetChildNodes(object e) => ((XmlNode)e).ChildNodes;
        internal static object ImportXmlNode(object e, object l, bool o) => ((XmlDocument)e).ImportNode((XmlNode)l, o);
        internal static void AppendXmlNode(object e, object l) => ((XmlNode)e).AppendChild((XmlNode)l);
        internal static void LoadXmlFromStream(object e, object l) => ((XmlDocument)e).Load((Stream)l);
        internal static void SetNodeValue(object e, object l) => ((XmlNode)e).Value = (string)l;
        internal static void AppendAttribute(object e, object l) => ((XmlAttributeCollection)e).Append((XmlAttribute)l);
        internal static object FindChildNode(object e, object l, object o) => ((App.XmlConfig.XmlHelper)e).AddChildElement((XmlNode)l, (string)o);
        internal static void SetChildAttribute(object e, object l, object o, object x) => ((App.XmlConfig.XmlHelper)e).AddAttribute((XmlNode)l, (string)o, (string)x);
        internal static object GetNodeValue2(object e) => ((XmlTransformer)e).ValueRule();
        internal static object GetNodeResult(object e) => ((XmlTransformer)e).BuildFingerprintDocument();
        internal static object CompareNodeValue(object e, object l) => ((XmlTransformer)e).CompareFingerprint((XmlNode)l);
        internal static void IsAvailable(object e) => ((Reporting.ReportRunner)e).RefreshEntries();
        internal static object ResolveProduct(object e, object l) => ((LicenseXmlWriter)e).BuildLicenseDocument((Repository.IRepository)l);
        internal static object GetStoredKeys(object e) => ((ILicenceInfo)e).GetChecksum();
        internal static object CreateFile(object e)
        {
            try
            {
                // File.Create overwrites an existing file. Any failure returns null, so callers
                // must check for null.
                return File.Create((string)e);
            }
            catch
            {
                return null;
            }
        }
        internal static void WriteTextLine(object e, object l) => ((TextWriter)e).WriteLine((string)l);
        internal static void CloseStream(object e) => ((Stream)e).Close();
        internal static object GetServerIp() => LicenseStatus.ServerIp;
        internal static object GetServerPort() => LicenseStatus.SvrPort;
        internal static object GetServerEnabled() => LicenseStatus.ServerEnabled;
        internal static object GetServerIpVersion() => LicenseStatus.SvrIpVersion;
        internal static object GetProxyUsage() => LicenseStatus.ProxyUse;
        internal static object GetProxyAddress() => LicenseStatus.ProxyAddress;
        internal static object GetProxyPort() => LicenseStatus.ProxyPort;
        internal static object GetProxyAuth() => LicenseStatus.ProxyAuth;
        internal static object GetProxyUserName() => LicenseStatus.ProxyUserName;
        internal static object GetProxyPassword() => LicenseStatus.ProxyUserPwd;
        internal static object GetSecurityProtocol() => LicenseStatus.SecProtocol;
        internal static object GetLongLabel() => LicenseStatus.LicenseText;
        internal static object GetName() => LicenseStatus.Name;
        internal static object GetId() => LicenseStatus.ProductId;
        internal static object GetMajorVersion2() => LicenseStatus.MajorVersion;
        internal static object GetServerVersion() => LicenseStatus.SubVersion;
        internal static object GetLicensedUsers() => LicenseStatus.LicUsers;
        internal static object GetBuildId() => LicenseStatus.BuildId;
        internal static object GetBuildMajorVersion() => LicenseStatus.BuildMajorVersion;
        internal static object GetBuildServerVersion() => LicenseStatus.BuildSubVersion;
        internal static object GetTypeId() => LicenseStatus.TypeID;
        internal static object GetDaysRemaining() => LicenseStatus.DaysRem;
        internal static object GetLicenceKeys() => LicenseStatus.FctGetLicKeys;
        internal static object GetClientInfo() => LicenseStatus.FctGetNetCfg;
    }
}

namespace App.Configuration2
{
    /// <summary>The type of the dispatcher's Options field; no file reads or sets a member of it.</summary>
    internal class ProcessorOptions
    {
    }
}

namespace tZ7YMtOm2Vr3j2oStI6
{
    /// <summary>The type of the dispatcher's Status field; no file reads or sets a value of it.</summary>
    internal enum LicenseStatus
    {
    }
}
