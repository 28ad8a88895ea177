/*
 * Writes a fixed set of attributes onto the root element of an XML document from three sources:
 * the caller's arguments, the current UI culture, and settings reached through the invoker stored
 * by the constructor. WriteAttributes casts the invoker's IsEnabled value to
 * SettingsSync.ServiceSettings to read several strings. Some attributes are always written, two
 * only when their setting string is non-empty, and the last three only when the root does not
 * already carry them.
 */
using System;
using System.Linq;
using System.Web.Services;
using System.Xml;

namespace Configuration.Xml
{
    internal class AttributeWriter
    {
        private App.Configuration2.AsyncInvoker invoker;

        internal AttributeWriter(App.Configuration2.AsyncInvoker e)
        {
            this.invoker = null;
            invoker = e;
        }

        /// <summary>
        /// The document must have a root element and functionName must be non-null, or these calls
        /// throw NullReferenceException. Because XmlAttributeCollection.Append replaces an existing
        /// attribute of the same name, the unconditional writes below overwrite any earlier values.
        /// </summary>
        internal void WriteAttributes(ref XmlDocument document, String timestamp, String context, String functionName)
        {
            XmlAttribute xmlAttribute = null;

            xmlAttribute = document.DocumentElement.Attributes.Append(document.CreateAttribute((string)LicenceData.Attributes.AttributeNameTable.TS));
            xmlAttribute.Value = timestamp;

            xmlAttribute = document.DocumentElement.Attributes.Append(document.CreateAttribute((string)LicenceData.Attributes.AttributeNameTable.Function));
            xmlAttribute.Value = functionName.ToString();

            xmlAttribute = document.DocumentElement.Attributes.Append(document.CreateAttribute((string)LicenceData.Attributes.AttributeNameTable.XLIXgJSuH4()));
            xmlAttribute.Value = System.Threading.Thread.CurrentThread.CurrentUICulture.ToString();

            // The same timestamp string is stored under both the TS and UTC names; nothing here
            // converts it.
            xmlAttribute = document.DocumentElement.Attributes.Append(document.CreateAttribute((string)LicenceData.Attributes.AttributeNameTable.UTC));
            xmlAttribute.Value = timestamp;

            // A null or empty Tag skips the attribute entirely. If IsEnabled is not a
            // ServiceSettings, the cast throws InvalidCastException.
            if (((SettingsSync.ServiceSettings)invoker.IsEnabled).Tag != null && ((string)((SettingsSync.ServiceSettings)invoker.IsEnabled).Tag).Length > 0)
            {
                xmlAttribute = document.DocumentElement.Attributes.Append(document.CreateAttribute((string)LicenceData.Attributes.AttributeNameTable.ProductState));
                xmlAttribute.Value = (string)((SettingsSync.ServiceSettings)invoker.IsEnabled).Tag;
            }

            if (((SettingsSync.ServiceSettings)invoker.IsEnabled).dlMAWoalGM != null && ((string)((SettingsSync.ServiceSettings)invoker.IsEnabled).dlMAWoalGM).Length > 0)
            {
                xmlAttribute = document.DocumentElement.Attributes.Append(document.CreateAttribute((string)LicenceData.Attributes.AttributeNameTable.ActivateExpiredRents));
                xmlAttribute.Value = (string)((SettingsSync.ServiceSettings)invoker.IsEnabled).dlMAWoalGM;
            }

            // This is the root's live collection, so the lookups below also see the attributes
            // appended above.
            XmlAttributeCollection xmlAttributeCollection = document.DocumentElement.Attributes;
            // An existing Version is kept rather than replaced. For example, if the root already
            // has Version="1.2", it stays; if it has none, AssemblyVersion is written, provided
            // that string is non-empty.
            if (xmlAttributeCollection[(string)LicenceData.Attributes.AttributeNameTable.Version] == null
                && ((SettingsSync.ServiceSettings)invoker.IsEnabled).AssemblyVersion != null
                && ((string)((SettingsSync.ServiceSettings)invoker.IsEnabled).AssemblyVersion).Length > 0)
            {
                xmlAttribute = document.DocumentElement.Attributes.Append(document.CreateAttribute((string)LicenceData.Attributes.AttributeNameTable.Version));
                xmlAttribute.Value = (string)((SettingsSync.ServiceSettings)invoker.IsEnabled).AssemblyVersion;
            }

            if (xmlAttributeCollection[(string)LicenceData.Attributes.AttributeNameTable.kiVXn8GoEF()] == null)
            {
                xmlAttribute = document.DocumentElement.Attributes.Append(document.CreateAttribute((string)LicenceData.Attributes.AttributeNameTable.kiVXn8GoEF()));
                xmlAttribute.Value = invoker.w4GHm0UGIL.ToString();
            }

            // Like the check above, this keeps any value already on the root and adds the
            // invoker's Sequence only when the attribute is absent.
            if (xmlAttributeCollection[(string)LicenceData.Attributes.AttributeNameTable.cKsXk0swlD()] == null)
            {
                xmlAttribute = document.DocumentElement.Attributes.Append(document.CreateAttribute((string)LicenceData.Attributes.AttributeNameTable.cKsXk0swlD()));
                xmlAttribute.Value = invoker.Sequence.ToString();
            }
        }
    }
}
