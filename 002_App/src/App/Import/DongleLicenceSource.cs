using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using App.Output;
using App.Readers;
using App.Records;
using Content;
using Logging;
using Tokenizing;

namespace App.Import
{
    /// <summary>
    /// The licences a dongle holds (Schema/NodeRegistry, the older version of the task list, added
    /// one source per scanned dongle): read and written through the dongle's storage with the
    /// LicenceManager calls made for documents and streams, and named by the dongle's path, the
    /// fingerprint a request gives for it. A licence bound to a dongle is checked against that
    /// fingerprint.
    /// </summary>
    internal class DongleLicenceSource : ImportTaskBase, ITokenizer
    {
        private IStorage dongle;

        internal DongleLicenceSource(ILogger logger, ILicenceInfo info, IStorage dongle, int userLimit) : base(logger, info, userLimit)
        {
            this.dongle = dongle;
            State = ImportState.Path;
            FilePath = dongle.GetPath();
        }

        internal override List<MessageNode> GetRecords() => Records;

        /// <summary>The dongle's licences once its signature is checked; a dongle that fails the check adds none.</summary>
        internal override List<MessageNode> LoadRecords(DateTime date)
        {
            Records.Clear();
            try
            {
                XmlDocument document = Load();
                LicenceCaching.ILicenceCache cache = new LicenceCaching.ILicenceCache(SourceFile);
                cache.Prepare(document);
                Records.AddRange(new Licensing6.LicenseReader(SourceFile).ReadLicenceEntries(document, 1, SourceIndex, this));
                // Each licence's device text names the dongle it was read from.
                foreach (MessageNode record in Records)
                    record.errorSource = dongle.GetPath();
                LastUpdated = cache.ReadTimestamp(document);
                Scheduling.Scheduler scheduler = new Scheduling.Scheduler();
                scheduler.UpdateDueDates(Records, date, LastUpdated);
                scheduler.LinkChains(Records);
            }
            catch (Exception ex)
            {
                Phase = ImportPhase.Failed;
                SourceFile?.LogMessage(-1, ex.Message);
            }
            return Records;
        }

        internal override void ReadSectionNodes(XmlNodeList nodes)
        {
            XmlDocument merged = null;
            new LicenceManager(SourceFile).MergeNodesWithTimes(nodes, 1, Load(), ref merged);
            Save(merged);
        }

        internal override void ReadRecordNodes(XmlNodeList nodes)
        {
            XmlDocument kept = null;
            new LicenceManager(SourceFile).ApplyNodeTimes(nodes, 1, Load(), ref kept);
            Save(kept);
        }

        internal override void ReadFieldNodes(XmlNodeList nodes)
        {
            if (nodes == null || nodes.Count == 0)
                return;
            XmlDocument remaining = null;
            new LicenceManager(SourceFile).CreateLicenceDocument(ReadNames(nodes), 1, Load(), ref remaining);
            Save(remaining);
        }

        internal override List<string> EnumerateBioUnits()
        {
            using (Stream stream = dongle.OpenStream())
                return new LicenceManager(SourceFile).ReadLicenceIdsFromStream(stream);
        }

        /// <summary>The export keeps the dongle's licences that are bound to its fingerprint.</summary>
        internal override void ProcessNode(string name, List<Tuple<string, string>> attributes, XmlNode node, List<Tuple<string, string>> fingerprint, List<List<Tuple<string, string>>> products)
        {
            using (Stream stream = dongle.OpenStream())
                new LicenceManager(SourceFile).BuildLicenceFromStream(stream, name, attributes, node, fingerprint, products, dongle.GetPath(), null);
        }

        public bool TryMatch(List<string> tokens, int index) => tokens.Count > 0 && tokens[0] == dongle.GetPath();

        public string GetToken() => dongle.GetPath();

        private XmlDocument Load()
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            using (Stream stream = dongle.OpenStream())
                document.Load(stream);
            return document;
        }

        private void Save(XmlDocument document)
        {
            MemoryStream stream = new MemoryStream();
            document.Save(stream);
            dongle.Write(stream);
            SetChangeFlag(true);
        }
    }
}
