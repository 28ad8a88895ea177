using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using App.Output;
using ExpiryReminders;
using Logging;

namespace Schedule
{
    /// <summary>
    /// The reminder steps already shown for each expiring licence, kept in a file beside the
    /// licences so a step is not shown twice.
    /// </summary>
    internal class EntryStore
    {
        internal List<ExpiryNotice> Entries;
        private ILogger logger;
        private string path;

        /// <summary>
        /// Only builds the file path; nothing is read or written until Load or SaveEntries.
        /// </summary>
        internal EntryStore(ILogger logger, ILicenceInfo info)
        {
            this.logger = logger;
            Entries = new List<ExpiryNotice>();
            path = Path.Combine(info.Licences, "expiry_reminders.xml");
        }

        /// <summary>A missing or unreadable file gives an empty store.</summary>
        internal static EntryStore Load(object logger, object info)
        {
            // The casts sit outside the try, so arguments of the wrong type throw instead of
            // giving an empty store.
            EntryStore store = new EntryStore((ILogger)logger, (ILicenceInfo)info);
            try
            {
                XmlDocument document = new XmlDocument();
                // With no resolver, loading fetches no external DTDs or entities.
                document.XmlResolver = null;
                document.Load(store.path);
                // Any failure stops reading. Entries added so far stay, later ones are dropped,
                // and only the message is logged. A non-element child such as an XML comment fails
                // the cast the same way.
                foreach (XmlElement entry in document.DocumentElement.ChildNodes)
                {
                    // CreatedOn comes back from the ticks SaveEntries writes, so the time is exact
                    // but its Kind is Unspecified.
                    store.Entries.Add(new ExpiryNotice(entry.GetAttribute("Name"), int.Parse(entry.GetAttribute("Level")), int.Parse(entry.GetAttribute("Start")), int.Parse(entry.GetAttribute("Length")), int.Parse(entry.GetAttribute("Rank")), new DateTime(long.Parse(entry.GetAttribute("CreatedOn")))));
                }
            }
            catch (Exception ex)
            {
                // A null logger drops the message silently.
                store.logger?.LogMessage(-1, ex.Message);
            }
            return store;
        }

        /// <summary>
        /// Rewrites the whole file from Entries. Only the write is guarded: an exception while
        /// building the document reaches the caller.
        /// </summary>
        internal void SaveEntries()
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("Entries");
            document.AppendChild(root);
            foreach (ExpiryNotice notice in Entries)
            {
                XmlElement entry = document.CreateElement("Entry");
                entry.SetAttribute("Name", (string)notice.m_Name);
                entry.SetAttribute("Level", notice.Level.ToString(CultureInfo.InvariantCulture));
                entry.SetAttribute("Start", notice.Start.ToString(CultureInfo.InvariantCulture));
                entry.SetAttribute("Length", notice.Length.ToString(CultureInfo.InvariantCulture));
                entry.SetAttribute("Rank", notice.Rank.ToString(CultureInfo.InvariantCulture));
                entry.SetAttribute("CreatedOn", notice.CreatedOn.Ticks.ToString(CultureInfo.InvariantCulture));
                root.AppendChild(entry);
            }
            try
            {
                document.Save(path);
            }
            catch (Exception ex)
            {
                logger?.LogMessage(-1, ex.Message);
            }
        }
    }
}
