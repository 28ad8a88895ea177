using System;
using System.Collections.Generic;
using System.Management;
using System.Xml;
using Cache.Sync;
using FlowStates;
using LicenseReporting;
using Logging;

namespace SystemInfo
{
    internal class SystemInfoCollector
    {
        // Fields region
        private ILogger logger;
        private LicenseXmlWriter xmlWriter;
        private string cachedValue;

        // Constructors region
        internal SystemInfoCollector(
            ILogger logger)
        {
            this.logger = null;
            xmlWriter = null;
            // Starting from an empty string, and assigning only non-null text later, means
            // GetCachedValue never returns null.
            cachedValue = "";

            this.logger = logger;
            xmlWriter = new LicenseXmlWriter(this.logger);

            try
            {
                SelectQuery selectQuery = new SelectQuery(GetResourceString(3382));
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(selectQuery);
                foreach (ManagementObject managementObject in searcher.Get())
                {
                    // The first result whose value is not null wins, and the loop stops there, so
                    // later rows are ignored.
                    string text = managementObject[GetResourceString(3370)].ToString();
                    if (text != null)
                    {
                        cachedValue = text;
                        break;
                    }
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                if (this.logger != null)
                {
                    this.logger.LogMessage(-1, GetResourceString(1072) + ex.Message);
                }
            }
            catch (Exception ex2)
            {
                if (this.logger != null)
                {
                    this.logger.LogMessage(-1, GetResourceString(1072) + ex2.Message);
                }
            }
        }

        // Methods region

        internal string GetCachedValue()
        {
            return cachedValue;
        }

        /// <summary>
        /// Granted access bypasses the version test entirely. Otherwise the result depends on the
        /// version: 6.0 gives true, 5.1 gives true, 5.0 gives false and 4.x gives false.
        /// </summary>
        internal bool IsWindowsXpOrLater()
        {
            bool result = false;
            RegistryProbes.RegistryChecker accessChecker = new RegistryProbes.RegistryChecker(logger as Notifications.INotificationSink);
            bool accessGranted = accessChecker.HasMachineOptOut();
            int major = Environment.OSVersion.Version.Major;
            int minor = Environment.OSVersion.Version.Minor;
            if (accessGranted || major > 5)
            {
                result = true;
            }
            else if (major == 5)
            {
                result = minor >= 1;
            }
            else
            {
                result = false;
            }
            return result;
        }

        internal XmlDocument BuildInfoDocument()
        {
            XmlDocument xmlDocument = xmlWriter.ParseXml(Constants.LicenseStatus.ReadUpgradeCode());
            // The attributes below are appended to this node. A document without it would make the
            // Append calls fail.
            XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(Constants.LicenseStatus.ReadSecondaryEntry());
            XmlAttribute xmlAttribute = null;
            // The flag is written as a decimal string, for example 3 becomes "3".
            int flag = EntrySynchronizer.ReadFlagB();
            xmlAttribute = xmlDocument.CreateAttribute(Constants.LicenseStatus.ReadPortalUrl());
            xmlAttribute.Value = flag.ToString();
            xmlNode.Attributes.Append(xmlAttribute);
            xmlAttribute = xmlDocument.CreateAttribute(Constants.LicenseStatus.ReadMirrorHost());
            xmlAttribute.Value = ResourceNamespace.Messages.wRYOREhAYb();
            xmlNode.Attributes.Append(xmlAttribute);
            return xmlDocument;
        }

        internal XmlDocument BuildDocumentFromNode(XmlNode exceptioncounterXML)
        {
            List<StateTracker> list = xmlWriter.ParseVersionRanges(exceptioncounterXML);
            XmlDocument xmlDocument = xmlWriter.ParseXml(Constants.LicenseStatus.ReadActivationToken());
            XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(Constants.LicenseStatus.ReadSecondaryEntry());
            XmlAttribute xmlAttribute = null;
            // The offset is resolved once before the loop, so every entry carries the same value.
            int offset = StateTracker.ResolveOffset();
            // One entry element is created per parsed item. An empty list leaves the target node
            // without children.
            for (int index = 0; index < list.Count; index++)
            {
                XmlNode entryNode = xmlDocument.CreateElement(GetResourceString(290));
                xmlNode.AppendChild(entryNode);

                xmlAttribute = xmlDocument.CreateAttribute(GetResourceString(296));
                xmlAttribute.Value = offset.ToString();
                entryNode.Attributes.Append(xmlAttribute);

                xmlAttribute = xmlDocument.CreateAttribute(GetResourceString(304));
                xmlAttribute.Value = GetResourceString(1682);
                entryNode.Attributes.Append(xmlAttribute);

                xmlAttribute = xmlDocument.CreateAttribute(GetResourceString(312));
                xmlAttribute.Value = ResourceNamespace.Messages.wRYOREhAYb();
                entryNode.Attributes.Append(xmlAttribute);

                // These two attributes are written empty on purpose, so that every entry has the
                // same set of attributes.
                xmlAttribute = xmlDocument.CreateAttribute(GetResourceString(320));
                xmlAttribute.Value = "";
                entryNode.Attributes.Append(xmlAttribute);

                xmlAttribute = xmlDocument.CreateAttribute(GetResourceString(328));
                xmlAttribute.Value = "";
                entryNode.Attributes.Append(xmlAttribute);
            }
            return xmlDocument;
        }

        internal XmlDocument BuildWmiDocument()
        {
            XmlDocument xmlDocument = xmlWriter.ParseXml(Constants.LicenseStatus.FctWMIstate);
            XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(Constants.LicenseStatus.ReadSecondaryEntry());
            XmlAttribute xmlAttribute = null;
            // 0 = management data readable, 1 = access denied, 2 = other failure
            int state = 0;
            try
            {
                SelectQuery selectQuery = new SelectQuery(GetResourceString(3382));
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(selectQuery);
                // The same query as the constructor is run only to probe whether it can be read. A
                // single MoveNext makes the query execute, so denial or failure is thrown here and
                // not later. An empty result still counts as state 0.
                using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = searcher.Get().GetEnumerator())
                {
                    enumerator.MoveNext();
                }
            }
            catch (UnauthorizedAccessException)
            {
                state = 1;
            }
            catch
            {
                state = 2;
            }
            xmlAttribute = xmlDocument.CreateAttribute(Constants.LicenseStatus.WMIstate);
            xmlAttribute.Value = state.ToString();
            xmlNode.Attributes.Append(xmlAttribute);
            // The message attribute is always written, even for state 0 where it is empty, so
            // readers can rely on it being present.
            xmlAttribute = xmlDocument.CreateAttribute(Constants.LicenseStatus.WMIstateMsg);
            switch (state)
            {
                case 1:
                {
                    xmlAttribute.Value = ResourceNamespace.Messages.oilOuSxXRN();
                    break;
                }
                case 2:
                {
                    xmlAttribute.Value = ResourceNamespace.Messages.abKO7MInuT();
                    break;
                }
                default:
                {
                    xmlAttribute.Value = "";
                    break;
                }
            }
            xmlNode.Attributes.Append(xmlAttribute);
            return xmlDocument;
        }

        // Statics region
        internal static string GetResourceString(int id)
        {
            return Localization2.ResourceLookup.RVJCSRliqt(id);
        }
    }
}
