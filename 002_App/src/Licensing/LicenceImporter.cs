/*
 * Loads licence records from the files in a configured licence folder and merges them into the
 * shared Records list, but only when a setting check passes. For each file, the reader returns
 * entries along with a status and a last-update time. If a file's first entry has expired, its due
 * dates are updated from that time, or reset when no time is known. Files updated this way are
 * remembered so SetChangeFlag can later flag each of them. The XML node hooks do nothing, and
 * EnumerateBioUnits returns null, so records come only from LoadRecords.
 */
using Licensing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;

namespace Licensing {
    class LicenceImporter : App.Import.ImportTaskBase {
        /// <summary>
        /// Holds the rule passed to the constructor, which is cast to a tokenizer each time a file
        /// is read.
        /// </summary>
        object tokenizer;
        /// <summary>
        /// Files whose entries got updated due dates during loading; SetChangeFlag walks this list.
        /// </summary>
        List<string> processedFiles;

        internal LicenceImporter(Logging.ILogger logger, App.Configuration2.AsyncInvoker invoker, App.Output.ILicenceInfo info, Providers.ValueSourceRule rule, App.Config.IClock clock, int userLimit) : base(logger, info, userLimit) {
            tokenizer = rule;
            processedFiles = new List<string>();
        }

        internal override List<App.Records.MessageNode> GetRecords() {
            return Records;
        }

        internal override List<App.Records.MessageNode> LoadRecords(DateTime referenceDate) {
            Records.Clear();
            Licensing6.LicenseReader reader = new Licensing6.LicenseReader(SourceFile);
            Scheduling.Scheduler scheduler = new Scheduling.Scheduler();
            bool success = true;
            try {
                // Files are read only when this setting check passes; otherwise Records stays
                // empty and only the setting write below runs.
                if (CheckSetting(Localization2.ResourceLookup.RVJCSRliqt(29540))) {
                    DirectoryInfo directory = new DirectoryInfo(((App.Output.ILicenceInfo)Output).Licences);
                    FileInfo[] files = directory.GetFiles(((App.Output.ILicenceInfo)Output).GetIssueDate());
                    DateTime latest = DateTime.MinValue;
                    for (int i = 0; i < files.Length; i++) {
                        string path = string.Concat(((App.Output.ILicenceInfo)Output).Licences, Localization2.ResourceLookup.RVJCSRliqt(2916), files[i].Name);
                        List<App.Records.MessageNode> entries = reader.LoadLicenceEntries(path, 3, SourceIndex, (Tokenizing.ITokenizer)tokenizer);
                        // A nonzero status marks the whole task failed, but the loop carries on
                        // with the next file, and this file's entries are not added.
                        if (reader.loadStatus != 0) {
                            Phase = App.Import.ImportTaskBase.ImportPhase.Failed;
                        }
                        else {
                            bool expired = false;
                            if (entries != null) {
                                // Because of the break, only the first entry decides whether the
                                // file counts as expired.
                                foreach (App.Records.MessageNode first in entries) {
                                    expired |= first.IsExpired();
                                    break;
                                }
                            }
                            if (expired) {
                                if (reader.lastUpdated != DateTime.MinValue) {
                                    DateTime updated = reader.lastUpdated.ToLocalTime();
                                    // Keeps the newest local update time across files, so files
                                    // updated at 10:00 and 12:00 give 12:00.
                                    if (latest < updated) latest = updated;
                                    scheduler.UpdateDueDates(entries, referenceDate, updated);
                                    processedFiles.Add(path);
                                }
                                else {
                                    scheduler.ResetItems(entries);
                                }
                            }
                            if (entries != null) {
                                foreach (App.Records.MessageNode entry in entries) {
                                    // Entries are matched by comment, so an entry whose comment is
                                    // already present, from an earlier file or the same one, is
                                    // dropped and the first one is kept.
                                    App.Records.MessageNode existing = Records.Find((App.Records.MessageNode match) => match.comment == entry.GetComment());
                                    if (existing == null) {
                                        Records.Add(entry);
                                    }
                                }
                            }
                        }
                    }
                    // Falls back to the reference date when no expired file had a known update
                    // time.
                    LastUpdated = latest != DateTime.MinValue ? latest : referenceDate;
                    SourceFile?.LogMessage(105002, "");
                    // Runs once after all files are merged, so linking sees the full record list.
                    scheduler.LinkChains(Records);
                }
            }
            catch (AbandonedMutexException ex) {
                SourceFile?.LogMessage(105003, Localization2.ResourceLookup.RVJCSRliqt(1072) + ex.Message);
                // An abandoned mutex is still owned, so the setting below is written and the
                // mutex freed, as after any other exception.
            }
            catch (Exception ex) {
                SourceFile?.LogMessage(105004, Localization2.ResourceLookup.RVJCSRliqt(1072) + ex.Message);
            }
            if (success) {
                SetSetting(Localization2.ResourceLookup.RVJCSRliqt(29556));
            }
            return Records;
        }

        internal override void ReadSectionNodes(XmlNodeList nodes) {
        }

        internal override void ReadRecordNodes(XmlNodeList nodes) {
        }

        internal override void ReadFieldNodes(XmlNodeList nodes) {
        }

        internal override void SetChangeFlag(bool changed) {
            // FilePath is pointed at each processed file in turn before the base call and is left
            // at the last one; with no processed files, nothing is flagged.
            foreach (string file in processedFiles) {
                FilePath = file;
                base.SetChangeFlag(changed);
            }
        }

        internal override List<string> EnumerateBioUnits() {
            // Returns null rather than an empty list.
            return null;
        }

        internal override void ProcessNode(string name, List<Tuple<string, string>> attributes, XmlNode node, List<Tuple<string, string>> values, List<List<Tuple<string, string>>> rows) {
        }
    }
}
