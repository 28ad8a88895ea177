using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using App.Config;
using App.Import;
using App.Output;
using App.Records;
using Licensing6;
using Logging;
using Providers;

namespace TaskScheduling
{
    /// <summary>
    /// The licence sources of one Refresh (after Schema/NodeRegistry, its older version): loads
    /// every source for a date, finds the source a licence update goes to and lists their
    /// entries and names.
    /// </summary>
    internal class RecurringTaskList
    {
        internal List<ImportTaskBase> Nodes;
        private ILogger logger;
        private ILicenceInfo info;
        private IClock clock;
        private int userLimit;
        private bool carriedChanges;

        internal RecurringTaskList(ILogger logger, ILicenceInfo info, IClock clock, int userLimit)
        {
            Nodes = new List<ImportTaskBase>();
            this.logger = logger;
            this.info = info;
            this.clock = clock;
            this.userLimit = userLimit;
        }

        /// <summary>
        /// An update imported into the sources of one Refresh is reported by the next one, which
        /// replaces those sources.
        /// </summary>
        internal void ResetNodes()
        {
            carriedChanges = Nodes.Exists(node => node.Changed);
            Nodes.Clear();
            logger?.LogMessage(101001, "");
        }

        internal void AddNode(ImportTaskBase node)
        {
            Nodes.Add(node);
            logger?.LogMessage(101002, "");
        }

        /// <summary>One licence source for each dongle the scan found, as Schema/NodeRegistry adds them.</summary>
        internal void LoadChildren(App.Configuration2.AsyncInvoker parent, Repository.IRepository source, int level)
        {
            List<Content.IStorage> dongles = source.GetAll();
            if (dongles.Count > 0)
                logger?.LogMessage(101007, "");
            foreach (Content.IStorage dongle in dongles)
                Nodes.Add(new DongleLicenceSource(logger, info, dongle, level));
        }

        internal List<MessageNode> GetEntriesForDate(DateTime date)
        {
            logger?.LogMessage(101003, "");
            List<MessageNode> items = new List<MessageNode>();
            foreach (ImportTaskBase node in Nodes)
            {
                List<MessageNode> nodeItems = node.LoadRecords(date);
                if (nodeItems != null)
                    items.AddRange(nodeItems);
            }
            return items;
        }

        internal bool HasChanges()
        {
            bool result = carriedChanges;
            foreach (ImportTaskBase node in Nodes)
                result |= node.Changed;
            return result;
        }

        internal ImportTaskBase FindItem(ImportTaskBase.ImportState kind, string name)
        {
            logger?.LogMessage(101005, "");
            foreach (ImportTaskBase node in Nodes)
            {
                if (node.State != kind)
                    continue;
                // For Default the name is ignored; an empty name picks the first Path source.
                if (kind == ImportTaskBase.ImportState.Default || name == "" || name == (string)node.FilePath)
                    return node;
            }
            return null;
        }

        /// <summary>
        /// The source named by the request's licences node: the default one unless its type asks
        /// for the source at a path. Any error yields null.
        /// </summary>
        internal ImportTaskBase ParseItem(XmlNode node)
        {
            logger?.LogMessage(101006, "");
            try
            {
                XmlNode licences = node.SelectSingleNode(App.Licensing.LicenceCatalog.Licences);
                if (licences == null)
                    return null;
                XmlAttribute type = licences.Attributes[LicenceData.Attributes.AttributeNames.FPS];
                if (type == null || type.Value == null || type.Value.Equals((string)App.Configuration2.AsyncInvoker.GetCurrentUser()))
                    return FindItem(ImportTaskBase.ImportState.Default, "");
                if (type.Value.Equals((string)App.Configuration2.AsyncInvoker.GetCurrentSession()))
                {
                    XmlAttribute path = licences.Attributes[LicenceData.Attributes.AttributeNames.FP];
                    if (path != null && path.Value != null)
                        return FindItem(ImportTaskBase.ImportState.Path, path.Value);
                }
            }
            catch
            {
            }
            return null;
        }

        internal List<MessageNode> GetAllEntries()
        {
            List<MessageNode> items = new List<MessageNode>();
            foreach (ImportTaskBase node in Nodes)
            {
                List<MessageNode> nodeItems = node.GetRecords();
                if (nodeItems != null)
                    items.AddRange(nodeItems);
            }
            return items;
        }

        /// <summary>The loaded entries bound to the given fingerprint.</summary>
        internal List<MessageNode> GetEntriesByName(string fingerprint)
        {
            return GetAllEntries().FindAll(entry => entry.GetRawValue() == fingerprint);
        }

        internal List<string> GetAllNames()
        {
            List<string> names = new List<string>();
            foreach (ImportTaskBase node in Nodes)
            {
                List<string> nodeNames = node.EnumerateBioUnits();
                if (nodeNames != null)
                    names.AddRange(nodeNames);
            }
            return names;
        }

        /// <summary>Reads the entries of the licence file at path, checked against the fingerprint rule.</summary>
        internal List<MessageNode> KNW85w3NET(string path, int limit, ValueSourceRule rule)
        {
            return new LicenseReader(logger).LoadLicenceEntries(path, 0, limit, rule);
        }

        internal void DeleteStateFile()
        {
            try
            {
                string path = Path.Combine(info.Licences, "licence_last_request_date.txt");
                if (File.Exists(path))
                    File.Delete(path);
            }
            catch
            {
            }
        }
    }
}
