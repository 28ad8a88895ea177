/*
 * Stamps attributes onto the root element of an XML document, using a timestamp and function
 * string from the caller, the calling thread's UI culture, and values read from the license object
 * given to the constructor. Attribute names come from the static getters at the end of the class.
 * Four attributes are always written. Two more are written only when their license string is
 * non-empty. The last three are added only when the root lacks them, so values already in the
 * document take priority.
 */
using System.Xml;
using arxexVTGuc4h6w22Ud;
using rqaZ5JawQtDvaOLooW4;
using System.Threading;

namespace LicenseXml
{
    internal class AttributeWriter
    {
        public AttributeWriter(VZBZJJrXZt8AK4B5CM license)
        {
            this.license = license;
        }

        /// <summary>
        /// The document must already have a root element, because every step writes to
        /// DocumentElement. The document is changed in place.
        /// </summary>
        internal void ApplyAttributes(ref XmlDocument document, string timeStamp, string extra, string function)
        {
            XmlAttribute xmlAttribute;
            // These first four attributes are appended without a presence check.
            // XmlAttributeCollection.Append drops any existing attribute of the same name, so
            // calling this twice overwrites them rather than duplicating them.
            xmlAttribute = document.CreateAttribute((string)GetTimeSpanName());
            xmlAttribute.Value = timeStamp;
            document.DocumentElement.Attributes.Append(xmlAttribute);
            xmlAttribute = document.CreateAttribute((string)GetFunctionName());
            xmlAttribute.Value = function.ToString();
            document.DocumentElement.Attributes.Append(xmlAttribute);
            xmlAttribute = document.CreateAttribute((string)GetNameKey());
            // The value comes from the thread that calls the method, for example "en-US", so
            // different threads can stamp different cultures.
            xmlAttribute.Value = Thread.CurrentThread.CurrentUICulture.ToString();
            document.DocumentElement.Attributes.Append(xmlAttribute);
            // The same timeStamp is written again under the UTC-named attribute, so both
            // attributes carry identical text.
            xmlAttribute = document.CreateAttribute((string)GetUtcName());
            xmlAttribute.Value = timeStamp;
            document.DocumentElement.Attributes.Append(xmlAttribute);
            // Both null and zero-length strings are skipped, so an empty license value never
            // produces an empty attribute.
            if (((WGJltOaYN0Xjyi9V4CW)((VZBZJJrXZt8AK4B5CM)this.license).Vx8aRVHumM).tSNsDKgNFI != null && ((string)((WGJltOaYN0Xjyi9V4CW)((VZBZJJrXZt8AK4B5CM)this.license).Vx8aRVHumM).tSNsDKgNFI).Length > 0)
            {
                xmlAttribute = document.CreateAttribute(iVaC6ubwoefFB19v5bL.EwUSCbbYhqLVUHWaPOe.GpmkSfHmKwpK5nosN3I.ProductState);
                xmlAttribute.Value = (string)((WGJltOaYN0Xjyi9V4CW)((VZBZJJrXZt8AK4B5CM)this.license).Vx8aRVHumM).tSNsDKgNFI;
                document.DocumentElement.Attributes.Append(xmlAttribute);
            }
            if (((WGJltOaYN0Xjyi9V4CW)((VZBZJJrXZt8AK4B5CM)this.license).Vx8aRVHumM).psqsyDZJM8 != null && ((string)((WGJltOaYN0Xjyi9V4CW)((VZBZJJrXZt8AK4B5CM)this.license).Vx8aRVHumM).psqsyDZJM8).Length > 0)
            {
                xmlAttribute = document.CreateAttribute(iVaC6ubwoefFB19v5bL.EwUSCbbYhqLVUHWaPOe.GpmkSfHmKwpK5nosN3I.ActivateExpiredRents);
                xmlAttribute.Value = (string)((WGJltOaYN0Xjyi9V4CW)((VZBZJJrXZt8AK4B5CM)this.license).Vx8aRVHumM).psqsyDZJM8;
                document.DocumentElement.Attributes.Append(xmlAttribute);
            }
            // An existing version attribute is kept. If it is missing and the license value is
            // empty, no version attribute is written at all.
            if (document.DocumentElement.Attributes[(string)GetVersionName()] == null)
            {
                if (((WGJltOaYN0Xjyi9V4CW)((VZBZJJrXZt8AK4B5CM)this.license).Vx8aRVHumM).fuBsXuKgt6 != null && ((string)((WGJltOaYN0Xjyi9V4CW)((VZBZJJrXZt8AK4B5CM)this.license).Vx8aRVHumM).fuBsXuKgt6).Length > 0)
                {
                    xmlAttribute = document.CreateAttribute((string)GetVersionName());
                    xmlAttribute.Value = (string)((WGJltOaYN0Xjyi9V4CW)((VZBZJJrXZt8AK4B5CM)this.license).Vx8aRVHumM).fuBsXuKgt6;
                    document.DocumentElement.Attributes.Append(xmlAttribute);
                }
            }
            // Unlike the version, this is filled from the license whenever it is missing, with no
            // emptiness check on the ToString result.
            if (document.DocumentElement.Attributes[(string)GetRentKey()] == null)
            {
                xmlAttribute = document.CreateAttribute((string)GetRentKey());
                xmlAttribute.Value = ((VZBZJJrXZt8AK4B5CM)this.license).uttaX4fm0A.ToString();
                document.DocumentElement.Attributes.Append(xmlAttribute);
            }
            if (document.DocumentElement.Attributes[(string)GetHpKey()] == null)
            {
                xmlAttribute = document.CreateAttribute((string)GetHpKey());
                xmlAttribute.Value = ((VZBZJJrXZt8AK4B5CM)this.license).pf6aIIAWsB.ToString();
                document.DocumentElement.Attributes.Append(xmlAttribute);
            }
        }

        /// <summary>
        /// Held as object and cast back to VZBZJJrXZt8AK4B5CM on each access. The constructor only
        /// accepts that type, so the casts succeed.
        /// </summary>
        object license;

        /// <summary>
        /// The getters return object, and ApplyAttributes casts each result to string before using
        /// it as an attribute name.
        /// </summary>
        internal static object GetTimeSpanName()
        {
            return iVaC6ubwoefFB19v5bL.EwUSCbbYhqLVUHWaPOe.GpmkSfHmKwpK5nosN3I.TS;
        }

        internal static object GetNameKey()
        {
            return iVaC6ubwoefFB19v5bL.EwUSCbbYhqLVUHWaPOe.GpmkSfHmKwpK5nosN3I.na8wfFnRBx();
        }

        internal static object GetFunctionName()
        {
            return iVaC6ubwoefFB19v5bL.EwUSCbbYhqLVUHWaPOe.GpmkSfHmKwpK5nosN3I.Function;
        }

        internal static object GetRentKey()
        {
            return iVaC6ubwoefFB19v5bL.EwUSCbbYhqLVUHWaPOe.GpmkSfHmKwpK5nosN3I.nPQwJJavrC();
        }

        internal static object GetHpKey()
        {
            return iVaC6ubwoefFB19v5bL.EwUSCbbYhqLVUHWaPOe.GpmkSfHmKwpK5nosN3I.hpkwWUl51T();
        }

        internal static object GetVersionName()
        {
            return iVaC6ubwoefFB19v5bL.EwUSCbbYhqLVUHWaPOe.GpmkSfHmKwpK5nosN3I.Version;
        }

        internal static object GetUtcName()
        {
            return iVaC6ubwoefFB19v5bL.EwUSCbbYhqLVUHWaPOe.GpmkSfHmKwpK5nosN3I.UTC;
        }
    }
}
