/*
 * Looks for native-library devices with one expected product id and finds the removable drive
 * carrying each one's serial. A device counts when the first eight bytes of AUTORUN.INF on a
 * removable FAT drive hold its serial, and it is then added to the caller's list as a
 * DeviceRecord. Init must run before Cnt, and Pid, Sl and Sh take indexes from 0 to count-1. An
 * exception on one drive is logged and the scan goes on to the next drive. Any other exception is
 * logged and ends the scan, keeping the records already added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using DeviceModel;
using Logging;


namespace FlashScanning
{
 internal class FlashScanner:DeviceRecord
  {
   /// <summary>
   /// These are native entry points resolved by name on first call, each returning a 32-bit
   /// unsigned value.
   /// </summary>
   [DllImport("zalveroLMsupenky.DLL", CharSet = CharSet.Ansi, EntryPoint = "Init", ExactSpelling = false, SetLastError = false)]
   internal static extern UInt32 Init();
   [DllImport("zalveroLMsupenky.DLL", CharSet = CharSet.Ansi, EntryPoint = "Sh", ExactSpelling = false, SetLastError = false)]
   internal static extern UInt32 Sh(UInt32 para1);
   [DllImport("zalveroLMsupenky.DLL", CharSet = CharSet.Ansi, EntryPoint = "Sl", ExactSpelling = false, SetLastError = false)]
   internal static extern UInt32 Sl(UInt32 para1);
   [DllImport("zalveroLMsupenky.DLL", CharSet = CharSet.Ansi, EntryPoint = "Pid", ExactSpelling = false, SetLastError = false)]
   internal static extern UInt32 Pid(UInt32 para1);
   [DllImport("zalveroLMsupenky.DLL", CharSet = CharSet.Ansi, EntryPoint = "Cnt", ExactSpelling = false, SetLastError = false)]
   internal static extern UInt32 Cnt();
   [DllImport("zalveroLMsupenky.DLL", CharSet = CharSet.Ansi, EntryPoint = "LastError", ExactSpelling = false, SetLastError = false)]
   internal static extern UInt32 LastError();
   [DllImport("zalveroLMsupenky.DLL", CharSet = CharSet.Ansi, EntryPoint = "GetFlashSN", ExactSpelling = false, SetLastError = false)]
   internal static extern UInt32 GetFlashSN(UInt32 p0, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)]byte[] p1, UInt32 p2, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)]UInt32[] p3);

   internal FlashScanner(ILogger logger) : base(logger)
    {
    }
   /// <summary>
   /// A null loggerObject turns off all logging. ids is only appended to and is never cleared.
   /// </summary>
   internal static void ScanDrives(object loggerObject, List<ContentSources.ContentSource> ids)
    {
     ILogger logger = (ILogger)loggerObject;
     if (logger != null)
      {
       logger.LogMessage(15511, "");
      }
     try
      {
       UInt32 count = 0;
       UInt32 ret = 0;
       ret = Init();
       // Count is queried only when Init returns exactly 0x80000000. Any other result leaves count
       // at zero, so no devices are examined.
       if (ret == 0x80000000)
        count=Cnt();
       if (logger != null)
        {
         logger.LogMessage(15512, "Find result:" + ret.ToString("X"));
        }
       if (logger != null)
        {
         logger.LogMessage(15512, "Find count:" + count.ToString());
        }
       if (count != 0)
        {
         if (logger != null)
          {
           logger.LogMessage(15513,"");
          }
         // The drive list is read once and reused for every device, so drives mounted later in the
         // scan are not seen.
         System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
         for (UInt32 i = 0; i < count; i++)
          {
           // A new record is made for each device index, and it is kept only if a drive matches.
           DeviceRecord idBase = new DeviceRecord(logger);
           idBase.DeviceId = Pid(i);
           
           if (logger != null)
            {
             logger.LogMessage(155131,idBase.DeviceId.ToString());
            }

           // Devices with any other id are skipped before their serials are read.
           if (idBase.DeviceId != 0x4CDEDA4A)
            {
             if (logger != null)
              {
               logger.LogMessage(155132,"Not 0x4cec356a");
              }
             continue;
            }
           idBase.SerialLow = Sl (i);
           idBase.SerialHigh = Sh (i);  
           // Buffer holds the serial as lowercase hex with the high half first; for example,
           // SerialHigh 0x1A and SerialLow 0xFF give "1a-ff". GetExtension returns this text.
           idBase.Buffer = idBase.SerialHigh.ToString("x") + "-" + idBase.SerialLow.ToString("x");
           for (int m = 0; m < drives.Length; m++)
            {
             try
              {
               // The loop body runs at most once. Each break drops the current drive and moves on
               // to the next one.
               while (true)
                {
                 if (drives[m].Name.Length == 0)
                  break;
                 if (logger != null)
                  {
                   logger.LogMessage(155133,"");
                  }
                 if (drives[m].DriveType != DriveType.Removable)
                  break;
                 if (logger != null)
                  {
                   logger.LogMessage(155134,"");
                  }
                 // Subtracting 'A' rejects A: and B:, as well as any name starting with a
                 // character that sorts before 'A'.
                 if (drives[m].Name[0] - 'A' <= 1)
                  break;
                 if (!drives[m].IsReady)
                  {
                   if (logger != null)
                    {
                     logger.LogMessage(155135,drives[m].Name + ":-Not ready");
                    }
                   break;
                  }
                 if (logger != null)
                  {
                   logger.LogMessage(155136, "");
                  }
                 // The test is a case-sensitive substring match, so "FAT", "FAT32" and "exFAT" all
                 // pass.
                 if (!drives[m].DriveFormat.Contains("FAT"))
                  {
                   if (logger != null)
                    {
                     logger.LogMessage(1558,"Drive " + drives[m].Name + " unknown file system");
                    }
                   break;
                  }
                 string tmpFileName = drives[m].Name + "AUTORUN.INF";

                 UInt32 tmp1 = 0;
                 UInt32 tmp2 = 0;
                 if (!File.Exists(tmpFileName))
                  {
                   if (logger != null)
                    {
                     logger.LogMessage(155137,"AUTORUN.INF not found");
                    }
                   break;
                  }
                 if (logger != null)
                  {
                   logger.LogMessage(155138,"Found " + tmpFileName);
                  }
                 // BinaryReader reads little-endian values: the first is compared with SerialLow
                 // and the second with SerialHigh. A file shorter than eight bytes throws, and the
                 // drive's catch logs it.
                 using (BinaryReader br = new BinaryReader(File.Open(tmpFileName, FileMode.Open, FileAccess.Read)))
                  {
                   tmp2 = br.ReadUInt32();
                   tmp1 = br.ReadUInt32();
                  }
                 if ((tmp2 == idBase.SerialLow) &&
                     (tmp1 == idBase.SerialHigh)
                     )
                  {
                   if (logger != null)
                    {
                     logger.LogMessage(155139,"Label like.Selected");
                    }
                   // Keeps only the letter and colon, for example "E:" from "E:\", which is the
                   // form GetLicenceFile expects.
                   idBase.DriveLetter = drives[m].Name.Substring(0, 2);
                   ids.Add(idBase);
                  }
                 break;
                }
              }
             catch(Exception e)
              {
               // Failures on one drive, such as it becoming unready, are logged with id -1, and
               // the loop continues with the next drive.
               if (logger != null)
                {
                 logger.LogMessage(-1,"Exception:"+e.Message);
                }
              }
            }
          }
        }
      }
     catch(Exception e)
      {
       if (logger != null)
        {
         // Reached from Init or Cnt failures, for example when the native library cannot be
         // loaded, and this ends the whole scan.
         logger.LogMessage(-1,"Exception:"+e.Message);
        }
      }
    }
  }
}
