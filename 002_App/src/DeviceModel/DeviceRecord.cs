/*
 * Represents one USB device found by a scan as a ContentSource. It is identified by a device id, a
 * serial number in two halves and the root of the drive it is mounted on. The base accessors
 * GetLength, GetOffset and GetFlags return DeviceId, SerialLow and SerialHigh, so IsSameAs can
 * compare two records through the base type. GetLabel builds a text fingerprint from those
 * numbers, which IsMatch and GetPath reuse. The licence stream is read from and written to a file
 * at the root of DriveLetter.
 */
using System;
using System.IO;
using ContentSources;
using Logging;


namespace DeviceModel
{
 internal class DeviceRecord:ContentSource
  {
   internal object Tag;
   internal object Description;
   internal uint DeviceId;
   internal uint SerialLow;
   internal uint SerialHigh;
   internal object DriveLetter;
   protected object Logger;

   internal DeviceRecord(ILogger logger)
    {
     Logger = logger;
     Tag = "";
     Description = "";
     // Label is resource string 1952, the same string IsSameAs requires of the other source.
     Label = LookupString(1952);
     DeviceId = SerialLow = SerialHigh = 0;
     Version = 1;
     DriveLetter = "";
    }

   internal override uint GetLength()
    {
     return DeviceId;
    }

   internal override uint GetOffset()
    {
     return SerialLow;
    }

   internal override uint GetFlags()
    {
     return SerialHigh;
    }

   internal override ulong EloH3inkdJ()
    {
     return 0;
    }

   internal override string GetName()
    {
     return (string)DriveLetter;
    }

   internal override bool IsSameAs(ContentSource other)
    {
     // All five checks must pass, each read through the other source's overrides. A record with
     // identical numbers on a different drive is therefore not the same.
     if (!((string)other.Label).Equals(LookupString(1952)))
      return false;
     if (!((string)DriveLetter).Equals(other.GetName()))
      return false;
     if (DeviceId != other.GetLength())
      return false;
     if (SerialLow != other.GetOffset())
      return false;
     if (SerialHigh != other.GetFlags())
      return false;
     return true;
    }

   internal override string GetLabel()
    {
     // The fields come in this order: resource string 1974, then the id, string 1994, SerialHigh,
     // string 1994 and SerialLow, each in decimal.
     return string.Concat(LookupString(1974), DeviceId.ToString(), LookupString(1994), SerialHigh.ToString(), LookupString(1994), SerialLow.ToString());
    }

   internal override bool IsMatch(string text)
    {
     string label = GetLabel();
     // A null text never matches, since string.Concat never returns null for the label.
     if (text == null)
      return false;
     return label.Equals(text);
    }

   /// <summary>
   /// A request names the dongle by its label, the fingerprint GetDongles hands out.
   /// </summary>
   public override string GetPath()
    {
     return GetLabel();
    }

   /// <summary>
   /// The serial text follows the drive in a licence's device text.
   /// </summary>
   public override string GetExtension()
    {
     return (string)Buffer;
    }

   /// <summary>
   /// The dongle's licences are kept under the name of the engine's licence file at the root of
   /// the key's drive.
   /// </summary>
   public override Stream OpenStream()
    {
     return File.OpenRead(GetLicenceFile());
    }

   public override void Write(MemoryStream stream)
    {
     File.WriteAllBytes(GetLicenceFile(), stream.ToArray());
    }

   private string GetLicenceFile()
    {
     string engineFile = ((App.Output.ILicenceInfo)App.Configuration2.AsyncInvoker.GetInstance6().Context).GetFeatures();
     // Only the file name of the configured engine file is kept. GetName gives a value such as
     // "E:", and the added separator makes the path "E:\name" at the drive root rather than a path
     // relative to that drive's current directory.
     return Path.Combine(GetName() + Path.DirectorySeparatorChar, Path.GetFileName(engineFile));
    }

   internal static string LookupString(int id)
    {
     return Localization2.ResourceLookup.RVJCSRliqt(id);
    }
  }
}
