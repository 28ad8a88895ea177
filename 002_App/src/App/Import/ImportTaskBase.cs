using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;
using App.Output;
using App.Readers;
using App.Records;
using Logging;

namespace App.Import
{
    /// <summary>
    /// A licence source that the task list loads on each Refresh and imports licence updates
    /// into: the licence file at FilePath, read under a named mutex, with the date of the last
    /// request recorded beside the licences.
    /// </summary>
    internal abstract class ImportTaskBase
    {
        internal enum ImportPhase { Ready, Failed }

        internal enum ImportState { Default, Path }

        internal List<MessageNode> Records;
        internal ILogger SourceFile;
        internal object Output;
        internal int SourceIndex;
        internal ImportPhase Phase;
        internal ImportState State;
        internal DateTime LastUpdated;
        internal object FilePath;
        internal bool Changed;
        private Mutex mutex;

        protected ImportTaskBase(ILogger logger, ILicenceInfo info, int userLimit)
        {
            Records = new List<MessageNode>();
            SourceFile = logger;
            Output = info;
            SourceIndex = userLimit;
            FilePath = info.GetFeatures();
            Phase = ImportPhase.Ready;
            State = ImportState.Default;
            LastUpdated = DateTime.MinValue;
        }

        internal abstract List<MessageNode> GetRecords();

        internal abstract List<MessageNode> LoadRecords(DateTime date);

        /// <summary>Merges the given licences into the licence file.</summary>
        internal virtual void ReadSectionNodes(XmlNodeList nodes)
        {
            new LicenceManager(SourceFile).WriteLicenceEntries(nodes, 1, (string)FilePath);
            SetChangeFlag(true);
        }

        /// <summary>Keeps the given licences in the licence file and blanks their values.</summary>
        internal virtual void ReadRecordNodes(XmlNodeList nodes)
        {
            new LicenceManager(SourceFile).SaveLicenceRecords(nodes, 1, (string)FilePath);
            SetChangeFlag(true);
        }

        /// <summary>Removes the licences named by the given nodes from the licence file.</summary>
        internal virtual void ReadFieldNodes(XmlNodeList nodes)
        {
            if (nodes == null || nodes.Count == 0)
                return;
            new LicenceManager(SourceFile).UpdateLicenceFile(ReadNames(nodes), 1, (string)FilePath);
            SetChangeFlag(true);
        }

        protected static List<string> ReadNames(XmlNodeList nodes)
        {
            List<string> names = new List<string>();
            foreach (XmlNode node in nodes)
                names.Add(node.Attributes[LicenceData.Attributes.AttributeNames.LN].Value);
            return names;
        }

        internal virtual void SetChangeFlag(bool changed)
        {
            Changed = changed;
        }

        /// <summary>The ids of the licences in the licence file; null when there is no file.</summary>
        internal virtual List<string> EnumerateBioUnits()
        {
            return new LicenceManager(SourceFile).ReadLicenceIds((string)FilePath);
        }

        internal virtual void ProcessNode(string name, List<Tuple<string, string>> attributes, XmlNode node, List<Tuple<string, string>> fingerprint, List<List<Tuple<string, string>>> products)
        {
        }

        /// <summary>Takes the named mutex that guards the licence files; false never returns.</summary>
        internal bool CheckSetting(string name)
        {
            mutex = new Mutex(false, name);
            return mutex.WaitOne();
        }

        /// <summary>Records the request date in the named file beside the licences and frees the mutex.</summary>
        internal void SetSetting(string name)
        {
            try
            {
                File.WriteAllText(Path.Combine(((ILicenceInfo)Output).Licences, name), DateTime.Now.ToString("o"));
            }
            catch (Exception ex)
            {
                SourceFile?.LogMessage(-1, ex.Message);
            }
            mutex?.ReleaseMutex();
            mutex = null;
        }
    }
}
