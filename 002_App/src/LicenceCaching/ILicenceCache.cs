using System;
using System.IO;
using System.Xml;
using CryptoErrors;
using Logging;

namespace LicenceCaching
{
    /// <summary>
    /// Checks a licence file against what Licensing4.LicenceSigner wrote into it: the signature
    /// over its licences node, and the file times it was saved with (SaveWithFileTimes).
    /// </summary>
    internal class ILicenceCache
    {
        private ILogger logger;

        internal ILicenceCache(ILogger logger)
        {
            this.logger = logger;
        }

        /// <summary>Throws when the signature is missing or does not match the licences node.</summary>
        internal void Prepare(XmlDocument document)
        {
            XmlNode licences = document.DocumentElement.SelectSingleNode(App.Licensing.LicenceCatalog.Licences);
            XmlNode signature = document.DocumentElement.SelectSingleNode(App.Licensing.LicenceCatalog.Signature);
            XmlAttribute value = signature != null ? signature.Attributes[LicenceData.Attributes.AttributeNames2.GRMXUeDHp5()] : null;
            if (licences == null || value == null || value.Value != new Licensing4.LicenceSigner(logger).ComputeSignature(licences))
            {
                throw new CryptoException(CryptoException.CryptoErrorCode.LoadXmlToDigi, "signature");
            }
        }

        /// <summary>
        /// Throws when the file at path was changed after it was signed: its last write time must
        /// equal the stored one, and with a key also its creation time.
        /// </summary>
        internal void Register(XmlDocument document, string path, string key)
        {
            XmlNode times = GetFileTimes(document);
            DateTime written = new DateTime(long.Parse(times.Attributes[LicenceData.Attributes.AttributeNames2.MT].Value));
            bool changed = File.GetLastWriteTimeUtc(path) != written;
            if (key.Length > 0)
            {
                DateTime created = new DateTime(long.Parse(times.Attributes[LicenceData.Attributes.AttributeNames2.CT].Value));
                changed |= File.GetCreationTime(path) != created;
            }
            if (changed)
            {
                throw new CryptoException(CryptoException.CryptoErrorCode.LoadXmlToDigi, path);
            }
        }

        /// <summary>The time the file was last signed; its callers check the file with Register first.</summary>
        internal DateTime GetTimestamp(XmlDocument document, string path, string key)
        {
            return ReadTimestamp(document);
        }

        /// <summary>The stored last write time, or MinValue when the file has none.</summary>
        internal DateTime ReadTimestamp(XmlDocument document)
        {
            try
            {
                return new DateTime(long.Parse(GetFileTimes(document).Attributes[LicenceData.Attributes.AttributeNames2.MT].Value), DateTimeKind.Utc);
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        private static XmlNode GetFileTimes(XmlDocument document)
        {
            XmlNode licences = document.DocumentElement.SelectSingleNode(App.Licensing.LicenceCatalog.Licences);
            XmlNodeList times = licences.SelectNodes(App.Licensing.LicenceCatalog.FileTimes);
            // Every signing appends a new entry, so the last one holds the current times.
            return times[times.Count - 1];
        }
    }
}
