/*
 * Adds a dated licence entry to an XML licence document and seals the updated licence list with a
 * signature element. WriteLicence appends an entry carrying start and end ticks under the licences
 * element, then calls ComputeSignature over that element's inner XML. ComputeSignature SHA-1
 * hashes the ASCII bytes of the XML, passes the hash through CryptoHelper, and Base64-encodes the
 * result to text. Because the signature covers the entry just appended, the entry has to be added
 * before signing.
 */
namespace Licensing4
{
    using System;
    using System.Text;
    using System.Security.Cryptography;
    using System.IO;
    using System.Xml;

    internal class LicenceSigner
    {
        /// <summary>
        /// Held as object and cast to ILogger at each use. A null value turns logging off, because
        /// every log call is guarded by a null check.
        /// </summary>
        private object logger;

        internal LicenceSigner(Logging.ILogger e)
        {
            // Runs the application bootstrap before any signer can be used.
            LicenceSigner.Initialize();
            this.logger = null;
            this.logger = e;
        }

        /// <summary>
        /// Requires the root element to contain the licences element. If it is missing,
        /// SelectSingleNode returns null and AppendChild throws a NullReferenceException.
        /// </summary>
        internal void WriteLicence (System.Xml.XmlDocument document, System.DateTime start, System.DateTime end)
        {
            System.Xml.XmlNode entry;
            System.Xml.XmlNode licences;
            System.Xml.XmlNode signatureNode;
            System.Xml.XmlAttribute attribute;
            string signature;

            entry = ((System.Xml.XmlNode)(document.CreateNode(System.Xml.XmlNodeType.Element, (string)GetRootElementName(), null)));
            licences = document.DocumentElement.SelectSingleNode((string)GetLicencesElementName());
            attribute = ((System.Xml.XmlAttribute)(document.CreateAttribute((string)GetStartAttributeName())));
            // Stored as raw tick counts in decimal, so DateTime.MinValue is written as "0".
            attribute.Value = start.Ticks.ToString();
            entry.Attributes.Append(attribute);
            attribute = ((System.Xml.XmlAttribute)(document.CreateAttribute((string)GetEndAttributeName())));
            attribute.Value = end.Ticks.ToString();
            entry.Attributes.Append (attribute);
            licences.AppendChild (entry);

            if (this.logger != null)
            {
                ((Logging.ILogger) (this.logger)).LogMessage (1059, "");
            }

            // Signs the licences element after the new entry is attached, so the signature covers
            // it and every earlier entry.
            signature = this.ComputeSignature (licences);

            if (this.logger != null)
            {
                ((Logging.ILogger) (this.logger)).LogMessage (1068, "");
            }

            signatureNode = document.CreateNode (System.Xml.XmlNodeType.Element, (string)GetSignatureElementName(), null);
            attribute = ((System.Xml.XmlAttribute)(document.CreateAttribute((string)LicenceData.Attributes.AttributeNames2.GRMXUeDHp5())));
            attribute.Value = signature;
            signatureNode.Attributes.Append (attribute);
            // The signature element is a sibling of the licences element, not inside it, so it is
            // not part of the XML that was hashed.
            document.DocumentElement.AppendChild (signatureNode);
        }

        internal string ComputeSignature (XmlNode e)
        {
            System.Text.ASCIIEncoding encoding;
            System.Security.Cryptography.HashAlgorithm hashAlgorithm;
            byte[] hash;
            System.IO.MemoryStream stream;
            byte[] protectedBytes, data;
            Text.Base64.Base64Codec codec;
            byte[] encoded;
            string text;
            string result;

            if (this.logger != null)
            {
                ((Logging.ILogger) (this.logger)).LogMessage (1092, "");
            }

            // The buffer gets one byte per character. For example, InnerXml "<a/>" gives 4 bytes.
            // ASCII turns any non-ASCII character into '?', so such characters all hash alike.
            data = new byte[GetLength(GetInnerXml(e))];
            encoding = new System.Text.ASCIIEncoding();
            encoding.GetBytes((char[])GetCharArray (e.InnerXml), 0, data.Length, data, 0);
            hashAlgorithm = new System.Security.Cryptography.SHA1CryptoServiceProvider ();
            // SHA-1 always returns 20 bytes, whatever the input length.
            hash = (byte[])ComputeHashBytes (hashAlgorithm, data);

            if (this.logger != null)
            {
                ((Logging.ILogger) (this.logger)).LogMessage (1072, "");
            }

            stream = new System.IO.MemoryStream (hash);
            protectedBytes = (byte[])ToByteArray (stream);

            if (this.logger != null)
            {
                ((Logging.ILogger) (this.logger)).LogMessage (1073, "");
            }

            codec = new Text.Base64.Base64Codec();
            encoded = (byte[])SignHash (codec, protectedBytes);
            // Turns the encoded bytes back into a string using the same ASCII encoding, one
            // character per byte.
            text = new string((char[])DecodeChars(encoding, encoded));

            if (this.logger != null)
            {
                ((Logging.ILogger) (this.logger)).LogMessage (1093, "");
            }

            result = text;

            return result;
        }

        internal static void Initialize()
        {
            Startup.AppBootstrap.Initialize();
        }

        /// <summary>
        /// These accessors return the element and attribute names from the licence catalogs as
        /// object, and callers cast them to string.
        /// </summary>
        internal static object GetRootElementName()
        {
            return App.Licensing.LicenceCatalog.FileTimes;
        }

        internal static object GetLicencesElementName()
        {
            return App.Licensing.LicenceCatalog.Licences;
        }

        internal static object GetStartAttributeName()
        {
            return LicenceData.Attributes.AttributeNames2.CT;
        }

        internal static object GetEndAttributeName()
        {
            return LicenceData.Attributes.AttributeNames2.MT;
        }

        internal static object GetSignatureElementName()
        {
            return App.Licensing.LicenceCatalog.Signature;
        }

        internal static object GetInnerXml (object e) => ((XmlNode)e).InnerXml;

        internal static int GetLength (object e) => ((string)e).Length;

        internal static object GetCharArray (object e) => ((string)e).ToCharArray();

        internal static object ComputeHashBytes (object e, object l) => ((HashAlgorithm)e).ComputeHash((byte[])l);

        /// <summary>
        /// Wraps the hash in a MemoryStream and hands it to CryptoHelper. The caller casts the
        /// result to byte[].
        /// </summary>
        internal static object ToByteArray (object e) => App.Cryptography.CryptoHelper.EncryptAesFixedKey(e);

        internal static object SignHash (object e, object l) => ((Text.Base64.Base64Codec)e).Encode((byte[])l);

        internal static object DecodeChars(object e, object l) => ((Encoding)e).GetChars((byte[])l);
    }
}
