/*
 * Pairs devices reported by the native library with removable drives that carry a marker file
 * holding each device's serial. CollectFlashDevices calls Init, reads Cnt only on the expected
 * Init status, and then fills a fresh DeviceBase for each index from Pid, Sl and Sh. A drive must
 * be removable, past B, ready, on a matching file system and hold the marker, and the marker's
 * first eight bytes must equal the serial halves. Each match gets the drive prefix and joins the
 * caller's list.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.IO;

namespace FlashDevices
{
    class FlashDevice : PWNJNayOfw0AaeMi38.DeviceBase
    {
        [DllImport("zalveroLMsupenky64.DLL", CharSet = CharSet.Ansi, EntryPoint = "Init")]
        internal static extern UInt32 Init();
        [DllImport("zalveroLMsupenky64.DLL", CharSet = CharSet.Ansi, EntryPoint = "Sh")]
        internal static extern UInt32 Sh(UInt32 p0);
        [DllImport("zalveroLMsupenky64.DLL", CharSet = CharSet.Ansi, EntryPoint = "Sl")]
        internal static extern UInt32 Sl(UInt32 p0);
        [DllImport("zalveroLMsupenky64.DLL", CharSet = CharSet.Ansi, EntryPoint = "Pid")]
        internal static extern UInt32 Pid(UInt32 p0);
        [DllImport("zalveroLMsupenky64.DLL", CharSet = CharSet.Ansi, EntryPoint = "Cnt")]
        internal static extern UInt32 Cnt();
        [DllImport("zalveroLMsupenky64.DLL", CharSet = CharSet.Ansi, EntryPoint = "LastError")]
        internal static extern UInt32 LastError();
        [DllImport("zalveroLMsupenky64.DLL", CharSet = CharSet.Ansi, EntryPoint = "GetFlashSN")]
        internal static extern UInt32 GetFlashSN(UInt32 p0, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] Byte[] p1, UInt32 p2, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] UInt32[] p3);



        internal FlashDevice(Runtime2.ExpanderContext context) : base(context)
        {
            Runtime3.Bootstrap2.Xbm4NnKzK1UWI();
        }

        /// <summary>
        /// 查找设备
        /// </summary>
        internal static void CollectFlashDevices(object context, List<vLHZgDfsB2m0vKydB2.DeviceInfo> list)
        {
            // Every log call is guarded by a null check, so a null context silences all logging
            // while the scan still runs.
            if (context != null) { ((Runtime2.ExpanderContext)context).eVqTLFaUCo(15511, ""); }

            try
            {
                UInt32 count = 0;
                UInt32 result = 0;
                // Init is called first; if it returns anything but 0x80000000, count stays 0 and
                // no device is examined, though the status is still logged.
                result = Init();

                if (result == 0x80000000) { count = Cnt(); }
                if (context != null) { ((Runtime2.ExpanderContext)context).eVqTLFaUCo(15512, StringTable.StringTable.nnE0oHTT89(2002) + result.ToString(StringTable.StringTable.nnE0oHTT89(2016))); }
                if (context != null) { ((Runtime2.ExpanderContext)context).eVqTLFaUCo(15512, StringTable.StringTable.nnE0oHTT89(2022) + count.ToString()); }

                if (count != 0)
                {
                    if (context != null) { ((Runtime2.ExpanderContext)context).eVqTLFaUCo(15513, ""); }

                    var dps = DriveInfo.GetDrives();

                    for (UInt32 i = 0; i < count; i++)
                    {
                        PWNJNayOfw0AaeMi38.DeviceBase de = new PWNJNayOfw0AaeMi38.DeviceBase((Runtime2.ExpanderContext)context);
                        de.VIoHMgND7X = Pid(i);
                        if (context != null) { ((Runtime2.ExpanderContext)context).eVqTLFaUCo(155131, de.VIoHMgND7X.ToString()); }
                        // Indices whose Pid differs from this fixed value are logged and skipped
                        // before their serial is read.
                        if (de.VIoHMgND7X != 1289673290) {                            
                            if (context != null) { ((Runtime2.ExpanderContext)context).eVqTLFaUCo(155132, StringTable.StringTable.nnE0oHTT89(2036)); }
                            continue; 
                        }
                        // Sl gives the low 32-bit half of the serial and Sh the high half; both
                        // stay on the entry for the marker check.
                        de.YXLH0VbUpq = Sl(i);
                        de.lsBHrAekOO = Sh(i);
                        // Builds the text identifier from the high half, then a separator from the
                        // string table, then the low half, with both halves in the same table
                        // format.
                        de.BVcH8R574r = (de.lsBHrAekOO.ToString(StringTable.StringTable.nnE0oHTT89(2016)) + StringTable.StringTable.nnE0oHTT89(2080) + de.YXLH0VbUpq.ToString(StringTable.StringTable.nnE0oHTT89(2016)));

                        for (int j = 0; j < dps.Length; j++) 
                        {
                            // Failures on one drive, such as an unreadable marker, are caught here
                            // so the scan moves on to the next drive.
                            try
                            {
                                if (dps[j].Name.Length == 0) { continue; }
                                if (context != null) { ((Runtime2.ExpanderContext)context).eVqTLFaUCo(155133, ""); }
                                if (dps[j].DriveType != DriveType.Removable) { continue; }
                                if (context != null) { ((Runtime2.ExpanderContext)context).eVqTLFaUCo(155134, ""); }
                                // Skips drives whose letter is A, B or anything below A. For A:\
                                // the value is 0 and for B:\ it is 1, while C:\ gives 2 and
                                // passes.
                                if (dps[j].Name[0] - 65 <= 1) { continue; }
                                if (!dps[j].IsReady)
                                {
                                    if (context != null) { ((Runtime2.ExpanderContext)context).eVqTLFaUCo(155135, dps[j].Name + StringTable.StringTable.nnE0oHTT89(2086)); }
                                    continue;
                                }
                                if (context != null) { ((Runtime2.ExpanderContext)context).eVqTLFaUCo(155136, ""); }
                                // The file system name must contain a fixed string from the table;
                                // otherwise the drive is logged with its name and skipped.
                                if (!dps[j].DriveFormat.Contains(StringTable.StringTable.nnE0oHTT89(2126)))
                                {
                                    if (context != null) { ((Runtime2.ExpanderContext)context).eVqTLFaUCo(1558, StringTable.StringTable.nnE0oHTT89(2138) + dps[j].Name + StringTable.StringTable.nnE0oHTT89(2158)); }
                                    continue;
                                }

                                string markerPath = dps[j].Name + StringTable.StringTable.nnE0oHTT89(2218);
                                UInt32 storedHigh = 0;
                                UInt32 storedLow = 0;
                                if (!System.IO.File.Exists(markerPath))
                                {
                                    if (context != null) { ((Runtime2.ExpanderContext)context).eVqTLFaUCo(155137, StringTable.StringTable.nnE0oHTT89(2252)); }
                                    continue;
                                }

                                if (context != null) { ((Runtime2.ExpanderContext)context).eVqTLFaUCo(155138, StringTable.StringTable.nnE0oHTT89(2284) + markerPath); }

                                // Reads the low half first, then the high half; a marker shorter
                                // than eight bytes throws EndOfStreamException, which the
                                // per-drive catch logs.
                                using (BinaryReader reader = new BinaryReader(File.Open(markerPath, FileMode.Open, FileAccess.Read)))
                                {
                                        storedLow = reader.ReadUInt32();
                                        storedHigh = reader.ReadUInt32();
                                }

                                // Both halves must equal this device's serial; a marker from
                                // another device leaves the entry unadded for this drive.
                                if (storedLow == de.YXLH0VbUpq && storedHigh == de.lsBHrAekOO)
                                {
                                    if (context != null) { ((Runtime2.ExpanderContext)context).eVqTLFaUCo(155139, StringTable.StringTable.nnE0oHTT89(2312)); }
                                    // Keeps the first two characters of the root, so E:\ is stored
                                    // as E:.
                                    de.fo9HTwPAY2 = dps[j].Name.Substring(0, 2);
                                    list.Add(de);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Logged with code -1 and the exception message; the loop then
                                // continues with the next drive.
                                if (context != null) { ((Runtime2.ExpanderContext)context).eVqTLFaUCo(-1, StringTable.StringTable.nnE0oHTT89(2342) + ex.Message); }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) 
            {
                // Errors outside the drive loop, for example from the native calls, end the whole
                // scan; entries already added stay in the list.
                if (context != null) { ((Runtime2.ExpanderContext)context).eVqTLFaUCo(-1, StringTable.StringTable.nnE0oHTT89(2342) + ex.Message); }
            }
        }
    }
}
