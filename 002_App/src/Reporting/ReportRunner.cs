/*
 * Keeps a list of content sources and rebuilds it from device scanners under a lock whenever the
 * invoker reports a start time newer than the last one seen, returning whether the rebuilt list
 * differs from the previous one. Lookups by label return the first matching entry, its name or its
 * buffer, in list order. Through IRepository the same list is exposed as storages, and SetReadOnly
 * sets the recording flag that gates refreshes. Which scanners run depends on process bitness and
 * on whether expected files exist under the directory taken from the licence info. A separate
 * thread can host a modal report dialog.
 */
using ContentSources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Localization2;
using App.Configuration2;
using Logging;
using Content;
using App.Output;
using SmartCardDriver64;
using DriveVerification;
using FlashScanning;
using SmartCardDriver;
using ReportDialogs;
using Repository;

namespace Reporting
{
    internal class ReportRunner : IRepository
    {
        /// <summary>
        /// While false, RefreshEntries returns false at once and leaves Entries untouched.
        /// </summary>
        internal bool IsRecording;
        /// <summary>
        /// Rebuilt in place on each rescan; order matters because change detection compares old and
        /// new entries position by position.
        /// </summary>
        internal List<ContentSource> Entries;
        object dialog;
        /// <summary>
        /// Invoker start time that triggered the last rescan; starting at MinValue means the first
        /// refresh with any later start time rescans.
        /// </summary>
        DateTime lastStartDate;
        /// <summary>
        /// Lock object held for the whole rebuild, so two refreshes cannot interleave clearing and
        /// refilling Entries.
        /// </summary>
        object syncRoot;
        object logger;
        object invoker;
        object licenceInfo;

        /// <summary>
        /// Recording starts on, so the first refresh after a newer start time scans for devices.
        /// </summary>
        internal ReportRunner(ILogger logger, AsyncInvoker invoker, ILicenceInfo licenceInfo)
        {
            this.logger = logger;
            this.invoker = invoker;
            this.licenceInfo = licenceInfo;
            Entries = new List<ContentSource>();
            syncRoot = new object();
            lastStartDate = DateTime.MinValue;
            IsRecording = true;
        }

        /// <summary>
        /// Returns a new list, so adding or removing items in it leaves Entries unchanged, though
        /// the items themselves are the same objects.
        /// </summary>
        List<IStorage> IRepository.GetAll()
        {
            List<IStorage> o = new List<IStorage>();
            foreach (ContentSource source in Entries)
            {
                o.Add((IStorage)source);
            }

            return o;
        }

        IStorage IRepository.Find(string _name)
        {
            return FindEntryByName(_name);
        }

        /// <summary>
        /// The incoming value is passed straight to the recording flag.
        /// </summary>
        void IRepository.SetReadOnly(bool value)
        {
            SetRecordingFlag(value);
        }

        internal void SetRecordingFlag(bool value)
        {
            IsRecording = value;
        }

        /// <summary>
        /// Linear scan that stops at the first entry whose label equals name under case-sensitive
        /// string Equals; returns null when Entries is null, empty or has no match.
        /// </summary>
        internal IStorage FindEntryByName(string name)
        {
            int i = 0;
            ContentSource rs = null;

            while (Entries != null && i < Entries.Count && rs == null)
            {
                if (((string)Entries[i].GetLabel()).Equals(name))
                {
                    rs = Entries[i];
                }

                i++;
            }

            return (IStorage)rs;
        }

        /// <summary>
        /// Same first-match label search as FindEntryByName, but yields the matching entry's name,
        /// or null when none matches.
        /// </summary>
        internal string FindValue(string columnName)
        {
            string columnvalue = null;
            int i = 0;

            while (Entries != null && i < Entries.Count && columnvalue == null)
            {
                if (((string)Entries[i].GetLabel()).Equals(columnName))
                {
                    columnvalue = (string)Entries[i].GetName();
                }

                i++;
            }

            return columnvalue;
        }

        /// <summary>
        /// Same first-match label search again, yielding the matching entry's Buffer as a string,
        /// or null when none matches.
        /// </summary>
        internal string FindAlias(string Value)
        {
            String columnname = null;
            int i = 0;

            while (Entries != null && i < Entries.Count && columnname == null)
            {
                if (((string)Entries[i].GetLabel()).Equals(Value))
                {
                    columnname = (string)Entries[i].Buffer;
                }

                i++;
            }

            return columnname;
        }

        /// <summary>
        /// Returns true only when a rescan ran and the new list differs from the snapshot taken
        /// before it; returns false when recording is off, when the start time is not newer, or
        /// when a scanner throws, in which case the exception is logged and Entries holds whatever
        /// was added before it.
        /// </summary>
        internal bool RefreshEntries()
        {
            bool susseed = false;

            if (!IsRecording)
            {
                return susseed;
            }

            object syncObject = syncRoot;
            bool lockTaken = false;

            try
            {
                Monitor.Enter(syncObject, ref lockTaken);

                // Only a strictly later start time rescans; with lastStartDate still MinValue, any
                // real start time qualifies.
                bool timeNote = ((AsyncInvoker)invoker).StartDate > lastStartDate;

                if (timeNote)
                {
                    string objInfo = GetString(784) + Process.GetCurrentProcess().Id + GetString(808) + Thread.CurrentThread.ManagedThreadId;

                    if (logger != null)
                    {
                        ((ILogger)logger).LogMessage(1554, objInfo);
                    }

                    // Recorded before scanning, so a later refresh with the same start time skips
                    // the rescan even if this one throws.
                    lastStartDate = ((AsyncInvoker)invoker).StartDate;

                    // Snapshot taken before clearing, because the scanners append directly into
                    // Entries.
                    List<ContentSource> lasr = new List<ContentSource>();
                    int i = 0;

                    while (i < Entries.Count)
                    {
                        lasr.Add(Entries[i]);
                        i++;
                    }

                    Entries.Clear();

                    string parametes = null;

                    try
                    {
                        // A 64-bit process runs UsbKeyScanner and CardReader64, a 32-bit one runs
                        // FlashScanner and CardReader; each scanner runs only if its file exists
                        // under the base directory, and otherwise the missing path is logged.
                        if (Environment.Is64BitProcess)
                        {
                            parametes = GetBaseDirectory() + GetString(1724);

                            bool isParametesExsits = File.Exists(parametes);

                            if (isParametesExsits)
                            {
                                UsbKeyScanner.ScanRemovableDrives(logger, Entries);
                            }
                            else if (logger != null)
                            {
                                ((ILogger)logger).LogMessage(1559, GetString(1766) + parametes);
                            }

                            parametes = GetBaseDirectory() + GetString(1802);

                            bool isParametesTsExsits = File.Exists(parametes);

                            if (isParametesTsExsits)
                            {
                                CardReader64.CollectReaders(logger, Entries);
                            }
                            else if (logger != null)
                            {
                                ((ILogger)logger).LogMessage(1565, GetString(1766) + parametes);
                            }
                        }
                        else
                        {
                            parametes = GetBaseDirectory() + GetString(1848);

                            bool isParametesExExsits = File.Exists(parametes);

                            if (isParametesExExsits)
                            {
                                FlashScanner.ScanDrives(logger, Entries);
                            }
                            else if (logger != null)
                            {
                                ((ILogger)logger).LogMessage(1559, GetString(1766) + parametes);
                            }

                            parametes = GetBaseDirectory() + GetString(1886);

                            bool isParametesCountExsits = File.Exists(parametes);

                            if (isParametesCountExsits)
                            {
                                CardReader.CollectReaders(logger, Entries);
                            }
                            else if (logger != null)
                            {
                                ((ILogger)logger).LogMessage(1564, GetString(1766) + parametes);
                            }
                        }

                        // For example, old [A, B] and new [A, C] have equal counts, but A/C fails
                        // IsSameAs at index 1, giving true; old [A] and new [A, B] differ in
                        // count, giving true with no element check.
                        bool isSameAsCompare = lasr.Count == Entries.Count;

                        if (!isSameAsCompare)
                        {
                            susseed = true;
                        }
                        else
                        {
                            int index = 0;

                            while (index < Entries.Count)
                            {
                                if (!Entries[index].IsSameAs(lasr[index]))
                                {
                                    susseed = true;
                                }

                                index++;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (logger != null)
                        {
                            ((ILogger)logger).LogMessage(-1, GetString(1926) + ex.Message);
                        }
                    }
                }
            }
            finally
            {
                // Exit is called only when Enter actually took the lock, so a failed Enter does
                // not release a monitor this thread does not own.
                if (lockTaken)
                {
                    Monitor.Exit(syncObject);
                }
            }

            return susseed;
        }

        /// <summary>
        /// Starts a thread only while no dialog is recorded; the field is set by RunDialog on the
        /// new thread, not here.
        /// </summary>
        internal void StartDialogThread()
        {
            bool notExits = dialog == null;

            if (notExits)
            {
                Thread thread = new Thread(RunDialog);
                thread.Start();
            }
        }

        /// <summary>
        /// ShowDialog blocks this thread and runs the form's message loop on it until the form
        /// closes.
        /// </summary>
        internal void RunDialog()
        {
            dialog = new ReportDialog();
            ((Form)dialog).ShowDialog();
        }

        /// <summary>
        /// After calling into the dialog, the field is cleared so a later StartDialogThread can
        /// open a new one.
        /// </summary>
        internal void ReleaseDialog()
        {
            bool isExits = dialog != null;

            if (isExits)
            {
                ((ReportDialog)dialog).WMtTSc38IP();
                dialog = null;
            }
        }

        /// <summary>
        /// Base directory for the scanner file checks is the string returned by the licence info's
        /// GetUpgradeCode.
        /// </summary>
        private string GetBaseDirectory()
        {
            return (string)((ILicenceInfo)licenceInfo).GetUpgradeCode();
        }

        /// <summary>
        /// Resource strings are fetched by numeric id and cast to string.
        /// </summary>
        private static string GetString(int id)
        {
            return (string)ResourceLookup.RVJCSRliqt(id);
        }
    }
}
