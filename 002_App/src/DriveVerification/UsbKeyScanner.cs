/*
 * Scans for attached USB keys through a native library and pairs each one with a removable drive
 * that holds a file carrying the same serial. ScanRemovableDrives asks the library how many keys
 * are present. For each key whose product id passes a check, it builds a DeviceRecord from the
 * key's two serial halves. It then walks the system's drives, and each drive whose file matches
 * gets the record with its drive letter added to the caller's list. Logging is optional, and every
 * failure is logged rather than thrown.
 */
namespace DriveVerification
{
    using ContentSources;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using Localization2;
    using Logging;
    using DeviceModel;

    internal class UsbKeyScanner : DeviceRecord
    {
        private static object instance;

        /// <summary>
        /// Native entry points in the library; each returns a uint, and those taking a uint are
        /// given a zero-based key index.
        /// </summary>
        [DllImport("zalveroLMsupenky64.DLL", EntryPoint="Init", CharSet=CharSet.Ansi)]
        internal static extern uint Init();
        [DllImport("zalveroLMsupenky64.DLL", EntryPoint="Sh", CharSet=CharSet.Ansi)]
        internal static extern uint Sh(uint p0);
        [DllImport("zalveroLMsupenky64.DLL", EntryPoint="Sl", CharSet=CharSet.Ansi)]
        internal static extern uint Sl(uint p0);
        [DllImport("zalveroLMsupenky64.DLL", EntryPoint="Pid", CharSet=CharSet.Ansi)]
        internal static extern uint Pid(uint p0);
        [DllImport("zalveroLMsupenky64.DLL", EntryPoint="Cnt", CharSet=CharSet.Ansi)]
        internal static extern uint Cnt();
        [DllImport("zalveroLMsupenky64.DLL", EntryPoint="LastError", CharSet=CharSet.Ansi)]
        internal static extern uint LastError();
        [DllImport("zalveroLMsupenky64.DLL", EntryPoint="GetFlashSN", CharSet=CharSet.Ansi)]
        internal static extern uint GetFlashSN(uint p0, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=0)] byte[] p1, uint p2, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=0)] uint[] p3);

        /// <summary>
        /// Passes the logger to the DeviceRecord base, then runs the application bootstrap before
        /// the object is used.
        /// </summary>
        internal UsbKeyScanner(ILogger e) : base(e)
        {
            Initialize();
        }

        /// <summary>
        /// The parameter e is the logger typed as object, and null turns off all logging. Matching
        /// records are appended to l and never removed, so l may already hold entries.
        /// </summary>
        internal static void ScanRemovableDrives(object e, List<ContentSource> l)
        {
            if (e != null)
            {
                ((ILogger) e).LogMessage(15511, "");
            }
            // Exceptions from the native calls or DriveInfo.GetDrives are logged with code -1 and
            // end the scan. Records already added to l stay there.
            try
            {
                uint count = 0;
                uint status = 0;
                status = Init();
                // Cnt is queried only when Init returns exactly 0x80000000. Any other status
                // leaves count at zero, so the method returns after logging.
                if (status == 0x80000000)
                {
                    count = Cnt();
                }
                if (e != null)
                {
                    ((ILogger) e).LogMessage(15512, ResourceLookup.GetString(2002) + status.ToString(ResourceLookup.GetString(2016)));
                }
                if (e != null)
                {
                    ((ILogger) e).LogMessage(15512, ResourceLookup.GetString(2022) + count.ToString());
                }
                if (count == 0)
                {
                    return;
                }
                if (e != null)
                {
                    ((ILogger) e).LogMessage(15513, "");
                }
                DriveInfo[] drives = DriveInfo.GetDrives();
                // The index i runs from 0 to count-1 and is the value handed to Pid, Sl and Sh.
                for (uint i = 0; i < count; i++)
                {
                    // A new record is built for every key, including keys the check below
                    // discards.
                    DeviceRecord record = new DeviceRecord((ILogger) e);
                    record.DeviceId = Pid(i);
                    if (e != null)
                    {
                        ((ILogger) e).LogMessage(155131, record.DeviceId.ToString());
                    }
                    // Only keys whose Pid equals this constant go on to drive matching. Others are
                    // logged and skipped.
                    if (record.DeviceId != 1289673290)
                    {
                        if (e != null)
                        {
                            ((ILogger) e).LogMessage(155132, ResourceLookup.GetString(2036));
                        }
                        continue;
                    }
                    record.SerialLow = Sl(i);
                    record.SerialHigh = Sh(i);
                    // Buffer joins the high and low serial halves, each formatted with the
                    // resource 2016 format string, with the resource 2080 text between them.
                    record.Buffer = record.SerialHigh.ToString(ResourceLookup.GetString(2016)) + ResourceLookup.GetString(2080) + record.SerialLow.ToString(ResourceLookup.GetString(2016));
                    for (int j = 0; j < drives.Length; j++)
                    {
                        // This try covers one drive, so an unreadable drive or file is logged and
                        // the loop moves on to the next drive.
                        try
                        {
                            if (drives[j].Name.Length == 0)
                            {
                                continue;
                            }
                            if (e != null)
                            {
                                ((ILogger) e).LogMessage(155133, "");
                            }
                            if (drives[j].DriveType != DriveType.Removable)
                            {
                                continue;
                            }
                            if (e != null)
                            {
                                ((ILogger) e).LogMessage(155134, "");
                            }
                            // Skips drives whose letter is A or B, plus any name starting below
                            // 'A'. For example "C:\" gives 2 and is kept.
                            if ((drives[j].Name[0] - 'A') <= 1)
                            {
                                continue;
                            }
                            // Readiness is checked before DriveFormat because DriveFormat throws
                            // on a drive that is not ready.
                            if (!drives[j].IsReady)
                            {
                                if (e != null)
                                {
                                    ((ILogger) e).LogMessage(155135, drives[j].Name + ResourceLookup.GetString(2086));
                                }
                                continue;
                            }
                            if (e != null)
                            {
                                ((ILogger) e).LogMessage(155136, "");
                            }
                            // The file system name must contain the resource 2126 text, or the
                            // drive is skipped.
                            if (!drives[j].DriveFormat.Contains(ResourceLookup.GetString(2126)))
                            {
                                if (e != null)
                                {
                                    ((ILogger) e).LogMessage(1558, ResourceLookup.GetString(2138) + drives[j].Name + ResourceLookup.GetString(2158));
                                }
                                continue;
                            }
                            // Builds the marker file path from the drive root, such as "E:\", plus
                            // the resource 2218 text.
                            string path = drives[j].Name + ResourceLookup.GetString(2218);
                            uint high = 0;
                            uint low = 0;
                            if (!System.IO.File.Exists(path))
                            {
                                if (e != null)
                                {
                                    ((ILogger) e).LogMessage(155137, ResourceLookup.GetString(2252));
                                }
                                continue;
                            }
                            if (e != null)
                            {
                                ((ILogger) e).LogMessage(155138, ResourceLookup.GetString(2284) + path);
                            }
                            // Reads the first eight bytes as two little-endian uints, the low half
                            // first. A file shorter than eight bytes throws EndOfStreamException,
                            // which the per-drive catch logs.
                            using (BinaryReader reader = new BinaryReader(System.IO.File.Open(path, FileMode.Open, System.IO.FileAccess.Read)))
                            {
                                low = reader.ReadUInt32();
                                high = reader.ReadUInt32();
                            }
                            // Both halves must equal the key's Sl and Sh values for the drive to
                            // count as a match.
                            if ((low == record.SerialLow) && (high == record.SerialHigh))
                            {
                                if (e != null)
                                {
                                    ((ILogger) e).LogMessage(155139, ResourceLookup.GetString(2312));
                                }
                                // Keeps only the letter and colon, so "E:\" becomes "E:".
                                record.DriveLetter = drives[j].Name.Substring(0, 2);
                                l.Add(record);
                            }
                        }
                        catch (Exception exception)
                        {
                            if (e != null)
                            {
                                ((ILogger) e).LogMessage(-1, ResourceLookup.GetString(2342) + exception.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception exception2)
            {
                if (e != null)
                {
                    ((ILogger) e).LogMessage(-1, ResourceLookup.GetString(2342) + exception2.Message);
                }
            }
        }

        /// <summary>
        /// Runs the application bootstrap. The constructor calls this.
        /// </summary>
        internal static void Initialize()
        {
            Startup.AppBootstrap.Initialize();
        }

        /// <summary>
        /// Reports whether the static instance field is null.
        /// </summary>
        internal static bool IsInstanceNull3()
        {
            return instance == null;
        }

        /// <summary>
        /// Casts the static field to UsbKeyScanner, which throws InvalidCastException if it holds
        /// an object of another type.
        /// </summary>
        internal static UsbKeyScanner GetInstance12()
        {
            return (UsbKeyScanner) instance;
        }
    }
}
