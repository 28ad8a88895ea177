using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using App.Configuration2;
using ExpiryNotices;
using ExpiryReminders;
using Xunit;

namespace miroTor.Tests
{
    /// <summary>
    /// talveNia's engine as talveNiaAccess builds it: the dispatcher, the reminder job, the web
    /// exchange, the dongle scan and the fingerprint.
    /// </summary>
    public class EngineTests
    {
        static AsyncInvoker Engine()
        {
            // The first call builds the dispatcher and its helpers. The function node is looked up
            // under a hidden name, so no command is answered and the reply is empty.
            byte[] reply = talveNia.talveNiaAccess.Call(Encoding.UTF8.GetBytes("<request><function/></request>"), 100);
            Assert.Empty(reply);
            return AsyncInvoker.GetInstance6();
        }

        [Fact]
        public void DispatcherBuildsItsWorkersAndCallsTheRegisteredCallback()
        {
            AsyncInvoker engine = Engine();
            Assert.IsType<ExpiryMonitor>(engine.Gate);
            Assert.IsType<Licensing3.LicenseDocumentBuilder>(engine.Catalog);
            int heard = 0;
            ManualResetEventSlim called = new ManualResetEventSlim();
            talveNia.talveNiaAccess.RegisterCallBackMethod(code => { heard = code; called.Set(); });
            engine.RaiseHeartbeat();
            Assert.True(called.Wait(5000));
            Assert.Equal(200, heard);
        }

        sealed class AlarmQueue : Queue.IQueue
        {
            internal List<ExpiryNotice> Rows = new List<ExpiryNotice>();
            public void Clear() => Rows.Clear();
            public void AddRange(List<ExpiryNotice> notices) => Rows.AddRange(notices);
            public int GetCount() => Rows.Count;
        }

        static ExpiryNotice Ending(string name, TimeSpan fromNow) => new ExpiryNotice(name, 100, 5, 0, -1, DateTime.Now + fromNow);

        static ExpiryMonitor Monitor(AlarmQueue queue, string folder)
        {
            AsyncInvoker engine = Engine();
            return new ExpiryMonitor(null, engine, new TempLicenceInfo(folder), (App.Config.IClock)engine.Context2, queue);
        }

        [Fact]
        public void ReminderQueuesTheLicencesThatEndWithinAMonth()
        {
            AlarmQueue queue = new AlarmQueue();
            ExpiryMonitor monitor = Monitor(queue, TempLicenceInfo.NewFolder());
            monitor.ApplyItems(new List<ExpiryNotice> { Ending("soon", TimeSpan.FromDays(5)), Ending("later", TimeSpan.FromDays(60)) });
            Assert.Equal(new[] { "soon" }, queue.Rows.ConvertAll(row => (string)row.m_Name).ToArray());
            Assert.True(monitor.IsRunning());
            monitor.ApplyItems(new List<ExpiryNotice>());
        }

        [Fact]
        public void ReminderStepsFollowTheDaysLeftAndAreShownOnce()
        {
            string folder = TempLicenceInfo.NewFolder();
            ExpiryMonitor monitor = Monitor(new AlarmQueue(), folder);
            TimeSpan hour = TimeSpan.FromHours(1);
            List<ExpiryNotice> due = new List<ExpiryNotice>
            {
                Ending("a", TimeSpan.FromDays(20)), Ending("b", TimeSpan.FromDays(5)), Ending("c", TimeSpan.FromDays(3) + hour),
                Ending("d", TimeSpan.FromDays(1) + hour), Ending("e", hour),
            };
            for (int i = 0; i < due.Count; i++)
                due[i].Start = i;
            monitor.MergeEntries(due);
            // New entries stay to be shown, and the store keeps the step of each, last first.
            Assert.Equal(5, due.Count);
            Schedule.EntryStore store = Schedule.EntryStore.Load(null, new TempLicenceInfo(folder));
            Assert.Equal(new[] { 0, 1, 3, 10, 31 }, store.Entries.ConvertAll(entry => entry.Rank).ToArray());
            // A second pass in the same step shows nothing again.
            monitor.MergeEntries(due);
            Assert.Empty(due);
        }

        /// <summary>
        /// The notice a session raises closes the host once its time has run out; here that time
        /// is a day, and the tests withdraw it at the end.
        /// </summary>
        static PendingRequests.PendingRequest DayLongNotice(App.Sessions.WorkerSessionBase session)
        {
            PendingRequests.PendingRequest notice = new PendingRequests.PendingRequest(session, "", "", null);
            notice.SetFields(new List<Fields.ConfigField> { new Fields.ConfigField(Commands.CommandKind.RemainingTime, TimeSpan.FromDays(1)) });
            typeof(App.Sessions.WorkerSessionBase).GetField("pendingRequest", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(session, notice);
            return notice;
        }

        [Fact]
        public void ChangeWatcherRaisesItsNoticeWhileEntriesArePending()
        {
            AsyncInvoker engine = Engine();
            App.Watching.ChangeWatcher watcher = new App.Watching.ChangeWatcher(null, engine, (App.Config.IClock)engine.Context2);
            PendingRequests.PendingRequest notice = DayLongNotice(watcher);
            notice.SetFields(new List<Fields.ConfigField> { new Fields.ConfigField(Commands.CommandKind.Remaining, TimeSpan.FromMilliseconds(200)), new Fields.ConfigField(Commands.CommandKind.Delay, TimeSpan.FromDays(1)) });
            watcher.ApplyItems(new List<ExpiryNotice> { Ending("pending", TimeSpan.FromDays(5)) });
            App.Sessions.WorkerSessionBase.ApplyBusyOn(watcher, true);
            Assert.False(watcher.IsRunning());
            watcher.ApplyItems(new List<ExpiryNotice>());
            App.Sessions.WorkerSessionBase.ApplyBusyOn(watcher, true);
            Assert.True(watcher.IsRunning());
            // The session runs again, so the notice's next step withdraws it instead of going on.
            Thread.Sleep(1000);
            Assert.Null(typeof(PendingRequests.PendingRequest).GetField("timer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(notice));
        }

        [Fact]
        public void ClockJumpOfMoreThanADayStopsTheReminderSession()
        {
            FieldInfo lastCheck = typeof(ExpiryMonitor).GetField("lastCheck", BindingFlags.NonPublic | BindingFlags.Instance);
            ExpiryMonitor monitor = Monitor(new AlarmQueue(), TempLicenceInfo.NewFolder());
            PendingRequests.PendingRequest alert = DayLongNotice(monitor);
            lastCheck.SetValue(monitor, DateTime.Now.AddHours(-23));
            App.Sessions.WorkerSessionBase.ApplyBusyOn(monitor, false);
            Assert.True(monitor.IsRunning());
            lastCheck.SetValue(monitor, DateTime.Now.AddHours(25));
            App.Sessions.WorkerSessionBase.ApplyBusyOn(monitor, false);
            Assert.False(monitor.IsRunning());
            alert.Flush();
        }

        [Fact]
        public void WebRequestReachesTheLicenceServerWhichRefusesIt()
        {
            AsyncInvoker engine = Engine();
            Transforming.ITransformer session = (Transforming.ITransformer)((App.Updating.UpdateDownloader)engine.Signature).client;
            // The proxy setting says no proxy, so the request goes straight to this machine.
            ((SettingsSync.ServiceSettings)engine.IsEnabled).Key = Localization2.ResourceLookup.GetString(24692);
            using (StandIns.LicenceWebServer server = new StandIns.LicenceWebServer())
            {
                session.SetKey(server.Url);
                System.Net.WebException refused = Assert.Throws<System.Net.WebException>(() => session.Transform(new byte[] { 1, 2, 3 }));
                Assert.Equal(System.Net.HttpStatusCode.Forbidden, ((System.Net.HttpWebResponse)refused.Response).StatusCode);
                Assert.Equal(1, server.Requests);
            }
        }

        [Fact]
        public void NetworkSettingsWithoutTheIpVersionKeepIt()
        {
            // The proxy page sends SetNetCfg without the server's IP version.
            AsyncInvoker engine = Engine();
            App.Settings2.IpEndpointSettings config = ((SettingsSync.ServiceSettings)engine.IsEnabled).ServiceConfig;
            AuthModes.AuthMode before = config.IpVersionRaw;
            System.Xml.XmlElement node = new System.Xml.XmlDocument().CreateElement("function");
            node.SetAttribute((string)AsyncInvoker.GetServerIpVersion(), (string)AsyncInvoker.GetResourceString(1712));
            engine.LoadProxySettings(node);
            node.RemoveAttribute((string)AsyncInvoker.GetServerIpVersion());
            engine.LoadProxySettings(node);
            Assert.Equal(AuthModes.AuthMode.IPv6, config.IpVersionRaw);
            config.IpVersionRaw = before;
        }

        sealed class CodeLog : Logging.ILogger
        {
            internal List<int> Codes = new List<int>();
            public void LogMessage(int level, string message) { lock (Codes) Codes.Add(level); }
            public void LogError(int level, string message) { lock (Codes) Codes.Add(level); }
        }

        [Fact]
        public void DongleScanRunsForTheEnginesStartTimeAndFindsNoKey()
        {
            // The scan runs once for each start time the engine records (log 1554), and without
            // a key it lists no device.
            CodeLog log = new CodeLog();
            Reporting.ReportRunner runner = new Reporting.ReportRunner(log, Engine(), new TempLicenceInfo(TempLicenceInfo.NewFolder()));
            runner.RefreshEntries();
            Assert.Contains(1554, log.Codes);
            Assert.Empty(((Repository.IRepository)runner).GetAll());
        }

        [Fact]
        public void EachScannedDongleIsALicenceSourceWhoseLicencesMustPassTheCheck()
        {
            AsyncInvoker engine = Engine();
            TempLicenceInfo info = new TempLicenceInfo(TempLicenceInfo.NewFolder());
            // A key the scan matched, its drive a folder here, holding a licence document.
            Reporting.ReportRunner runner = new Reporting.ReportRunner(null, engine, info);
            DeviceModel.DeviceRecord key = new DeviceModel.DeviceRecord(null) { DriveLetter = TempLicenceInfo.NewFolder(), DeviceId = 1289673290, SerialLow = 2, SerialHigh = 1 };
            runner.Entries.Add(key);
            ((Content.IStorage)key).Write(new MemoryStream(Encoding.UTF8.GetBytes("<licence/>")));
            Assert.Single(Directory.GetFiles((string)key.DriveLetter));
            Assert.Same(key, ((Repository.IRepository)runner).Find(key.GetLabel()));
            TaskScheduling.RecurringTaskList sources = new TaskScheduling.RecurringTaskList(null, info, (App.Config.IClock)engine.Context2, 1);
            sources.LoadChildren(engine, runner, 1);
            // A request that names the dongle's fingerprint goes to the dongle's source.
            App.Import.ImportTaskBase dongle = sources.FindItem(App.Import.ImportTaskBase.ImportState.Path, key.GetLabel());
            Assert.IsType<App.Import.DongleLicenceSource>(dongle);
            // The document read from the key is not signed: the signature check fails (here at its
            // hidden node name), so the load fails and adds no licence.
            Assert.Empty(sources.GetEntriesForDate(DateTime.Now));
            Assert.Equal(App.Import.ImportTaskBase.ImportPhase.Failed, dongle.Phase);
        }

        static void SetResult(SystemInventory.SystemInfoCollector collector, SystemInventory.SystemInfoCollector.QueryKind kind, long hash, string value)
        {
            List<SystemInventory.SystemInfoCollector.QueryResult> results = (List<SystemInventory.SystemInfoCollector.QueryResult>)typeof(SystemInventory.SystemInfoCollector).GetField("results", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(collector);
            results.RemoveAll(result => result.Kind == kind);
            SystemInventory.SystemInfoCollector.QueryResult added = new SystemInventory.SystemInfoCollector.QueryResult(kind);
            SystemInventory.SystemInfoCollector.ResultRow row = new SystemInventory.SystemInfoCollector.ResultRow();
            row.Hash = hash;
            row.Values["v"] = value;
            added.ColumnNames.Add("v");
            added.Rows.Add(row);
            results.Add(added);
        }

        [Fact]
        public void FingerprintCompareCountsTheFieldsEachModeNeeds()
        {
            Providers.ValueSourceRule rule = ((XmlProcessing.XmlTransformer)Engine().Resolver2).ValueRule();
            SystemInventory.SystemInfoCollector machine = rule.GetSource();
            SetResult(machine, SystemInventory.SystemInfoCollector.QueryKind.VolumeSerial, 0, "C0FFEE");
            SetResult(machine, SystemInventory.SystemInfoCollector.QueryKind.BiosSerial, 0x1234, "");
            SetResult(machine, SystemInventory.SystemInfoCollector.QueryKind.Processor, 0, "CPU7");
            SetResult(machine, SystemInventory.SystemInfoCollector.QueryKind.NetworkAddress, 0, "10.0.0.7");
            SetResult(machine, SystemInventory.SystemInfoCollector.QueryKind.ProductIdentity, 0x11, "");
            SetResult(machine, SystemInventory.SystemInfoCollector.QueryKind.ProductSerial, 0x22, "");
            SetResult(machine, SystemInventory.SystemInfoCollector.QueryKind.DiskSignature, 0x33, "");
            SetResult(machine, SystemInventory.SystemInfoCollector.QueryKind.MachineSid, 0x44, "");
            SetResult(machine, SystemInventory.SystemInfoCollector.QueryKind.MacAddress, 0, "00-11");
            List<string> fields = new List<string> { "C0FFEE", "0000000000001234", "CPU7", "10.0.0.7", "0000000000000011, 0000000000000022, 0000000000000033, 0000000000000044", "00-11" };
            Assert.True(rule.TryMatch(fields, 0));
            // One field changed: all six no longer agree, and mode 1, which never counts the
            // processor or the network, is left with three of its four.
            fields[5] = "00-99";
            Assert.False(rule.TryMatch(fields, 0));
            Assert.False(rule.TryMatch(fields, 1));
            Assert.True(rule.TryMatch(fields, 2));
            // The fingerprint GetFP hands out splits into the same six fields that CmpFP compares.
            List<string> own = new List<string>();
            DelimitedText.DelimitedTextParser.SplitOnSemicolons(rule.GetToken(), ref own);
            Assert.True(rule.TryMatch(own, 0));
        }
    }
}
