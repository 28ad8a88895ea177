using System;
using System.Collections.Generic;
using System.Threading;
using App.Records;
using Xunit;

namespace miroTor.Tests
{
    /// <summary>
    /// The state rules that talveNia's refresh applies to the licence entries it has read.
    /// </summary>
    public class LicenceStateTests
    {
        static MessageNode Entry(int kind, int product, int major, int sub, DateTime start, DateTime end)
        {
            MessageNode entry = new MessageNode();
            entry.children = new List<MessageNode>();
            entry.month = kind;
            entry.level = product;
            entry.rank = major;
            entry.tier = sub;
            entry.licensedUsers = 1;
            entry.startDate = start;
            entry.endDate = end;
            return entry;
        }

        [Fact]
        public void RebuildJoinsEqualLicencesIntoOneProduct()
        {
            DateTime none = DateTime.MinValue;
            int net = Kinds.EntryKind.Net;
            List<MessageNode> entries = new List<MessageNode>
            {
                Entry(net, 100, 5, 0, none, none),
                Entry(net, 100, 5, 0, none, none),
                Entry(net, 100, 6, 0, none, none),
                Entry(net, 200, 5, 0, none, none),
            };
            Licensing3.LicenseDocumentBuilder builder = new Licensing3.LicenseDocumentBuilder(null, null, null, null);
            builder.RebuildLicenses(entries);

            List<Scheduling2.Appointment> products = builder.GetProducts();
            // Undated licences join only on equal kind, product and version.
            Assert.Equal(3, products.Count);
            Assert.Equal(new[] { 2, 1, 1 }, products.ConvertAll(p => p.Exceptions.Count).ToArray());
            Assert.Equal(2, products[0].licensedUsers);
        }

        [Fact]
        public void DatedNetLicencesOfTheSamePeriodJoinOnNearVersions()
        {
            int net = Kinds.EntryKind.Net;
            DateTime jan = new DateTime(2026, 1, 1), jun = new DateTime(2026, 6, 30);
            List<MessageNode> entries = new List<MessageNode>
            {
                Entry(net, 100, 5, 3, jan, jun),
                // 6.1 is near 5.3 (next major, sub 0 or 1), so it joins and adds its users.
                Entry(net, 100, 6, 1, jan, jun),
                // The joined product is now 6.1; 6.5 is not near it, so it stays apart.
                Entry(net, 100, 6, 5, jan, jun),
            };
            Licensing3.LicenseDocumentBuilder builder = new Licensing3.LicenseDocumentBuilder(null, null, null, null);
            builder.RebuildLicenses(entries);

            List<Scheduling2.Appointment> products = builder.GetProducts();
            Assert.Equal(2, products.Count);
            Assert.Equal(2, products[0].Exceptions.Count);
            Assert.Equal(2, products[0].licensedUsers);
            // The joined product carries the higher version.
            Assert.Equal(new[] { 6, 1 }, new[] { products[0].rank, products[0].tier });
        }

        [Fact]
        public void OverlapsAcknowledgeTheOlderSingleLicence()
        {
            int single = Kinds.EntryKind.Single;
            DateTime start = DateTime.Today.AddDays(-10);
            MessageNode older = Entry(single, 100, 5, 0, start, DateTime.Today.AddDays(5));
            MessageNode newer = Entry(single, 100, 5, 0, start, DateTime.Today.AddDays(50));
            MessageNode unstarted = Entry(single, 100, 5, 0, DateTime.MinValue, DateTime.MinValue);
            MessageNode otherProduct = Entry(single, 200, 5, 0, start, DateTime.Today.AddDays(1));

            new Scheduling.Scheduler().FlagOverlaps(new List<MessageNode> { older, newer, unstarted, otherProduct });

            int acknowledged = MessageNode.GetOneValue();
            Assert.Equal(acknowledged, older.slot & acknowledged);
            Assert.Equal(0, newer.slot & acknowledged);
            // A licence that never started gives way to a started one of the same product.
            Assert.Equal(acknowledged, unstarted.slot & acknowledged);
            Assert.Equal(0, otherProduct.slot & acknowledged);
        }

        [Fact]
        public void ResolverAnswersARequestWithTheLicenceThatCoversIt()
        {
            DateTime none = DateTime.MinValue;
            Licensing3.LicenseDocumentBuilder builder = new Licensing3.LicenseDocumentBuilder(null, null, null, null);
            builder.RebuildLicenses(new List<MessageNode>
            {
                Entry(Kinds.EntryKind.Net, 100, 5, 0, none, none),
                Entry(Kinds.EntryKind.Single, 200, 5, 0, none, none),
            });
            FlowStates.StateTracker request = new FlowStates.StateTracker(200, 5, 0);
            Assert.True(builder.TryApplyLicense(ref request));
            Assert.Equal(new[] { 200, 5 }, new[] { request.Marker, request.Counter });
            // Net licences are not handed out for a single request.
            FlowStates.StateTracker net = new FlowStates.StateTracker(100, 5, 0);
            Assert.False(builder.TryApplyLicense(ref net));
        }

        [Fact]
        public void LicenceFileFailingItsCheckFailsTheLoadAndTheRequestDateIsRecorded()
        {
            // The licence sources of a Refresh, as the dispatcher adds them.
            string folder = TempLicenceInfo.NewFolder();
            TempLicenceInfo info = new TempLicenceInfo(folder);
            // The main licence file is checked before it is read; this one carries no signature.
            System.IO.File.WriteAllText(info.GetFeatures(), "<licences><licence/></licences>");
            TaskScheduling.RecurringTaskList sources = new TaskScheduling.RecurringTaskList(null, info, null, 0);
            LicenceSynchronization.LicenceSynchronizer files = new LicenceSynchronization.LicenceSynchronizer(null, null, info, null, null, 0);
            sources.AddNode(files);
            // A process that ended while holding the licence files' mutex left it abandoned; a
            // load takes it and frees it again.
            Mutex held = new Mutex(false, "29860");
            Thread owner = new Thread(() => held.WaitOne());
            owner.Start();
            owner.Join();
            sources.GetEntriesForDate(DateTime.Now);

            Assert.Empty(sources.GetEntriesForDate(DateTime.Now));
            Assert.Equal(App.Import.ImportTaskBase.ImportPhase.Failed, files.Phase);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(folder, "licence_last_request_date.txt")));
            bool free = false;
            Thread other = new Thread(() => { free = held.WaitOne(0); if (free) held.ReleaseMutex(); });
            other.Start();
            other.Join();
            Assert.True(free);
        }
    }
}
