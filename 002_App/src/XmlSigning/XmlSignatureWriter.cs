using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.IO;

namespace XmlSigning
{
    class XmlSignatureWriter
    {
        #region Fields

        private object logger;
        #endregion

        #region Constructors

        internal XmlSignatureWriter(ILogger logger)
            : base()
        {
            this.logger = logger;
        }

        #endregion

        #region Methods

        internal void WriteTimestampAttributes(XmlDocument doc, DateTime DateTimeSource, DateTime DateTimeXmin)
        {
            XmlNode xmlNode1 = (XmlNode)doc.CreateNode(XmlNodeType.Element, AppConfig.FT, null);
            XmlNode xmlNode = doc.DocumentElement.SelectSingleNode(AppConfig.Licences);
            XmlNode signatureNode = null;
            XmlAttribute xmlAttribute = (XmlAttribute)doc.CreateAttribute(AttributeNameSet.XmlAttributeNames.CT);
            xmlAttribute.Value = DateTimeSource.Ticks.ToString();
            xmlNode1.Attributes.Append(xmlAttribute);
            xmlAttribute = (XmlAttribute)doc.CreateAttribute(AttributeNameSet.XmlAttributeNames.MT);
            xmlAttribute.Value = DateTimeXmin.Ticks.ToString();
            xmlNode1.Attributes.Append(xmlAttribute);
            xmlNode.AppendChild(xmlNode1);
            if (this.logger != null)
                ((ILogger)this.logger).Log(1059, "");
            string digest = this.ComputeDigest(xmlNode);
            if (this.logger != null)
                ((ILogger)this.logger).Log(1068, "");
            signatureNode = (XmlNode)doc.CreateNode(XmlNodeType.Element, AppConfig.Sig, null);
            xmlAttribute = (XmlAttribute)doc.CreateAttribute(AttributeNameSet.XmlAttributeNames.Digest());
            xmlAttribute.Value = digest;
            signatureNode.Attributes.Append(xmlAttribute);
            doc.DocumentElement.AppendChild(signatureNode);
        }

        internal string ComputeDigest(XmlNode xmlNode)
        {
            if (this.logger != null)
                ((ILogger)this.logger).Log(1092, "");
            byte[] numArray = new byte[xmlNode.InnerXml.Length];
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            asciiEncoding.GetBytes(((string)xmlNode.InnerXml).ToCharArray(), 0, numArray.Length, numArray, 0);
            HashAlgorithm sHA1CryptoServiceProvider = new SHA1CryptoServiceProvider();
            byte[] numArray1 = sHA1CryptoServiceProvider.ComputeHash(numArray);
            if (this.logger != null)
                ((ILogger)this.logger).Log(1072, "");
            MemoryStream memoryStream = new MemoryStream(numArray1);
            byte[] numArray2 = StreamConverter.ToByteArray(memoryStream);
            if (this.logger != null)
            {
                ((ILogger)this.logger).Log(1073, "");
            }
            ByteTransformer byteTransformer = new ByteTransformer();
            byte[] numArray3 = byteTransformer.Transform(numArray2);
            string chars = new string(asciiEncoding.GetChars(numArray3));
            if (this.logger != null)
                ((ILogger)this.logger).Log(1093, "");
            return chars;
        }

        #endregion
    }
}
