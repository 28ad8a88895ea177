/*
 * Imports XML node lists into a settings store at one path and reads entries and timestamps back
 * from it. Every store call except in ReadEntryList goes through the SettingsStore held in
 * BUJymPjGVD, with the path from SourcePath. The two import methods first pass the list from
 * E6b1zLFys0 to eaunihWVfV when it is non-empty, then write the nodes, then call Qua1WeQb90.
 * Callers see a finished step or only a log entry, and ReadEntryList returns null on failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;
using Bootstrap;

namespace XmlImport
{
    /// <summary>
    /// Each step runs its work only when LEv1YEW7vk accepts a ResourceStrings key. Afterwards it
    /// calls A9w1QHyjO0 with a paired key, also after an AbandonedMutexException, since the mutex
    /// is then owned. Failures are logged with numeric codes and never rethrown.
    /// </summary>
    internal abstract class XmlSettingsImporter : ImportBase
    {
        /// <summary>
        /// Typed as object but cast to string at every use, so it must hold a string or each cast
        /// throws InvalidCastException.
        /// </summary>
        internal object SourcePath;

        internal XmlSettingsImporter(
          Logger logger,
          ImportContext context,
          ConfigReader configReader,
          DateTimeParser dateTimeParser,
          int kind)
          : base(logger, context, configReader, dateTimeParser, kind)
        {
            // Runs before the first ResourceStrings lookup in this constructor.
            Startup.AppBootstrap.Initialize();
            this.SourcePath = ResourceStrings.gheDKg0V85(0);
        }

        protected override DateTime ReadTimestamp()
        {
            // Delegates to the store, so BUJymPjGVD must be a SettingsStore or the cast throws.
            return ((SettingsStore)BUJymPjGVD).sINn25qFgh((string)this.SourcePath);
        }

        internal override void ImportEntries(XmlNodeList nodes)
        {
            bool created = false;
            bool completed = true;
            try
            {
                if (LEv1YEW7vk(ResourceStrings.gheDKg0V85(29380)))
                {
                    // Taken before any write, so it records whether the path was missing before
                    // this import; only then is tlZOwNg71g called at the end.
                    created = !File.Exists((string)this.SourcePath);
                    // Code 104002 with empty text marks entry into the gated work.
                    this.ScLyZA5EHV?.OCX8NCdjlJ(104002, "");
                    List<string> list = this.E6b1zLFys0();
                    if (list.Count > 0)
                    {
                        ((SettingsStore)this.BUJymPjGVD).eaunihWVfV(list, 1, (string)this.SourcePath);
                    }
                    ((SettingsStore)this.BUJymPjGVD).Sd3neRdAkA(nodes, 1, (string)this.SourcePath);
                    // Reached only if both writes return; if either throws, this call and the
                    // new-file step are skipped and the catch logs 104003 or 104004.
                    this.Qua1WeQb90();
                    if (created)
                        ((ConfigReader)this.RZ5yflOUPg).tlZOwNg71g((string)this.SourcePath);
                }
            }
            catch (AbandonedMutexException ex)
            {
                // With a null ScLyZA5EHV the exception is dropped with no trace.
                this.ScLyZA5EHV?.OCX8NCdjlJ(104003, ResourceStrings.gheDKg0V85(1072) + ex.Message);
            }
            catch (Exception ex)
            {
                this.ScLyZA5EHV?.OCX8NCdjlJ(104004, ResourceStrings.gheDKg0V85(1072) + ex.Message);
            }
            if (completed)
                this.A9w1QHyjO0(ResourceStrings.gheDKg0V85(29396));
        }

        /// <summary>
        /// Follows ImportEntries step for step, but writes with Xr0nUR6aTs and has no new-file
        /// follow-up.
        /// </summary>
        internal override void ImportSections(XmlNodeList nodes)
        {
            bool completed = true;
            try
            {
                if (LEv1YEW7vk(ResourceStrings.gheDKg0V85(29412)))
                {
                    this.ScLyZA5EHV?.OCX8NCdjlJ(104007, "");
                    List<string> list = this.E6b1zLFys0();
                    if (list.Count > 0)
                    {
                        ((SettingsStore)this.BUJymPjGVD).eaunihWVfV(list, 1, (string)this.SourcePath);
                    }
                    ((SettingsStore)this.BUJymPjGVD).Xr0nUR6aTs(nodes, 1, (string)this.SourcePath);
                    this.Qua1WeQb90();
                }
            }
            catch (AbandonedMutexException ex)
            {
                this.ScLyZA5EHV?.OCX8NCdjlJ(104008, ResourceStrings.gheDKg0V85(1072) + ex.Message);
            }
            catch (Exception ex)
            {
                this.ScLyZA5EHV?.OCX8NCdjlJ(104009, ResourceStrings.gheDKg0V85(1072) + ex.Message);
            }
            if (completed)
                this.A9w1QHyjO0(ResourceStrings.gheDKg0V85(29428));
        }

        /// <summary>
        /// Collects the LN attribute of each node and hands the list to eaunihWVfV.
        /// </summary>
        internal override void CollectAttributeValues(XmlNodeList nodes)
        {
            bool completed = true;
            try
            {
                if (LEv1YEW7vk(ResourceStrings.gheDKg0V85(29444)))
                {
                    // A null or empty list writes nothing and skips Qua1WeQb90, though the paired
                    // call still runs.
                    if (nodes != null)
                    {
                        if (nodes.Count > 0)
                        {
                            List<string> stringList = new List<string>();
                            // A node without an LN attribute, or one with no Attributes, throws
                            // NullReferenceException, which aborts the whole list and is logged as
                            // 104013.
                            foreach (XmlNode current in nodes)
                                stringList.Add(current.Attributes[XmlAttributeNames.LN].Value);
                            ((SettingsStore)this.BUJymPjGVD).eaunihWVfV(stringList, 1, (string)this.SourcePath);
                            this.Qua1WeQb90();
                        }
                    }
                }
            }
            catch (AbandonedMutexException ex)
            {
                this.ScLyZA5EHV?.OCX8NCdjlJ(104012, ResourceStrings.gheDKg0V85(1072) + ex.Message);
            }
            catch (Exception ex)
            {
                this.ScLyZA5EHV?.OCX8NCdjlJ(104013, ResourceStrings.gheDKg0V85(1072) + ex.Message);
            }
            if (completed)
                this.A9w1QHyjO0(ResourceStrings.gheDKg0V85(29460));
        }

        internal override void UpdateTimestamps(bool requested)
        {
            bool completed = true;
            // This return comes before the gate, so A9w1QHyjO0 is not called when r7PyhWWX3e is
            // false.
            if (!this.r7PyhWWX3e)
                return;
            try
            {
                if (LEv1YEW7vk(ResourceStrings.gheDKg0V85(29476)))
                {
                    // Captured before parsing and the 45 ms sleep, so the stored current time
                    // precedes the sleep.
                    DateTime now = DateTime.Now;
                    DateTime parsed;
                    // When parsing fails nothing is stored and F8XyGTAFvb keeps its value.
                    if (((DateTimeParser)this.lUayl8Ebl1).Ss7OOcYiW4(this.F8XyGTAFvb, out parsed))
                    {
                        Thread.Sleep(45);
                        DateTime utc_now = now.ToUniversalTime();
                        DateTime universalTime = parsed.ToUniversalTime();
                        ((SettingsStore)this.BUJymPjGVD).ycWnDusfXZ((string)this.SourcePath, utc_now, universalTime);
                        // Updated only after ycWnDusfXZ returns; if it throws, the old value
                        // stays.
                        this.F8XyGTAFvb = parsed;
                    }
                }
            }
            catch (AbandonedMutexException ex)
            {
                this.ScLyZA5EHV?.OCX8NCdjlJ(104016, ResourceStrings.gheDKg0V85(1072) + ex.Message);
            }
            catch (Exception ex)
            {
                this.ScLyZA5EHV?.OCX8NCdjlJ(10510, ResourceStrings.gheDKg0V85(1072) + ex.Message);
            }
            if (completed)
                this.A9w1QHyjO0(ResourceStrings.gheDKg0V85(29492));
        }

        internal override List<string> ReadEntryList()
        {
            bool flag = true;
            List<string> stringList = null;
            try
            {
                if (LEv1YEW7vk(ResourceStrings.gheDKg0V85(29508)))
                {
                    // Reads through a new store built from the logger, not through BUJymPjGVD.
                    SettingsStore settingsStore = new SettingsStore((Logger)this.ScLyZA5EHV);
                    stringList = settingsStore.YjWnKQukkY((string)this.SourcePath);
                }
            }
            catch (AbandonedMutexException ex)
            {
                this.ScLyZA5EHV?.OCX8NCdjlJ(104023, ResourceStrings.gheDKg0V85(1072) + ex.Message);
            }
            catch (Exception ex)
            {
                this.ScLyZA5EHV?.OCX8NCdjlJ(104024, ResourceStrings.gheDKg0V85(1072) + ex.Message);
            }
            if (flag)
                this.A9w1QHyjO0(ResourceStrings.gheDKg0V85(29524));
            // Null when the gate refuses or the read throws, so callers must check for null.
            return stringList;
        }
    }
}
