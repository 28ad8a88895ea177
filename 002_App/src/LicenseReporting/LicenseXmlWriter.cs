/*
 * Builds and fills XML documents that report license storage entries and license message details,
 * and reads integer triples back out of XML. BuildLicenseDocument parses a template taken from
 * LicenseStatus, then appends one element per repository storage. WriteLicenseFields writes a
 * fixed set of attributes onto a caller-supplied node; a flag test on the message decides whether
 * real values or fallback texts are used. ParseVersionRanges turns selected child nodes into
 * StateTracker objects, using 0 for any part that cannot be read. The constructor must run first,
 * because it creates the date parser that WriteLicenseFields casts and uses.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using App.Licensing;
using App.Records;
using App.XmlConfig;
using Catalog;
using Constants;
using Content;
using DateTimeParsing;
using DocumentLoading;
using FlowStates;
using Kinds;
using Localization2;
using Logging;
using Repository;
using ResourceNamespace;

namespace LicenseReporting
{
    internal class LicenseXmlWriter : XmlHelper, IDocumentLoader
    {
        /// <summary>
        /// Declared as object but always assigned a DateParser in the constructor, so the casts in
        /// WriteLicenseFields succeed only for instances built through that constructor.
        /// </summary>
        private object dateParser;

        internal LicenseXmlWriter(ILogger logger) : base(logger)
        {
            // Bootstrap initialization runs before the date parser is created, so every instance
            // triggers it once when it is constructed.
            Startup.AppBootstrap.Initialize();
            dateParser = new DateParser();
        }

        /// <summary>
        /// Explicit interface member, so callers holding an IDocumentLoader reach the same parsing
        /// path as ParseXml.
        /// </summary>
        XmlDocument IDocumentLoader.LoadDocument(string xml)
        {
            return ParseXml(xml);
        }

        internal XmlDocument ParseXml(string xml)
        {
            return CreateDocument(xml);
        }

        internal XmlDocument BuildLicenseDocument(IRepository repository)
        {
            XmlDocument document = ParseXml(LicenseStatus.FctGetDongles);
            // The template must contain the node this XPath selects; a null result would make the
            // AppendChild call below throw.
            XmlNode root = document.DocumentElement.SelectSingleNode(LicenseStatus.ReadSecondaryEntry());
            List<IStorage> storages = repository.GetAll();
            // With an empty repository the parsed template is returned unchanged, with no Dongles
            // element added at all.
            bool hasStorages = storages.Count > 0;
            if (hasStorages == false)
            {
                return document;
            }
            XmlNode donglesNode = document.CreateNode(XmlNodeType.Element, LicenceCatalog.Dongles, null);
            root.AppendChild(donglesNode);
            // Adds one Dongle element per storage, in the order the repository returned them, each
            // carrying a path attribute and a name attribute.
            for (int i = 0; i < storages.Count; i++)
            {
                XmlNode dongleNode = document.CreateNode(XmlNodeType.Element, LicenceCatalog.Dongle, null);
                donglesNode.AppendChild(dongleNode);
                XmlAttribute attribute = document.CreateAttribute(LicenseStatus.Fingerprint);
                attribute.Value = storages[i].GetPath();
                dongleNode.Attributes.Append(attribute);
                attribute = document.CreateAttribute(LicenseStatus.ReadGraceWindow());
                string storageName = storages[i].GetName();
                // A null storage name becomes an empty string, so both attributes are present on
                // every Dongle element.
                attribute.Value = storageName == null ? "" : storageName;
                dongleNode.Attributes.Append(attribute);
            }
            return document;
        }

        internal void WriteLicenseFields(XmlNode node, MessageNode message, IRepository repository, ICatalog catalog)
        {
            string name = message.ProdName;
            // These fourteen fields start from the same resource text and keep it when the message
            // fails the flag test below; the remaining fields start empty.
            string majorVersion = ResourceLookup.GetString(2080);
            string subVersion = ResourceLookup.GetString(2080);
            string productId = ResourceLookup.GetString(2080);
            string type = ResourceLookup.GetString(2080);
            string typeId = ResourceLookup.GetString(2080);
            string date = ResourceLookup.GetString(2080);
            string update = ResourceLookup.GetString(2080);
            string msg = ResourceLookup.GetString(2080);
            string days = ResourceLookup.GetString(2080);
            string daysRemaining = ResourceLookup.GetString(2080);
            string buildMajorVersion = ResourceLookup.GetString(2080);
            string buildSubVersion = ResourceLookup.GetString(2080);
            string buildId = ResourceLookup.GetString(2080);
            string licenseName = ResourceLookup.GetString(2080);
            string runtimeType = "";
            string react = "";
            string fingerprint = "";
            string fps = "";
            string tag = "";
            string rawValue = "";
            string deviceDetails = "";
            string errorFlag = "";
            string company = "";
            string licUsers = "";
            // Name falls back in two steps: the product name, then the catalog name for the
            // message level, then a fixed resource text if both are empty.
            if (name.Length == 0)
            {
                name = catalog.GetItemName(message.GetLevel());
            }
            if (name.Length == 0)
            {
                name = ResourceLookup.GetString(27036);
            }
            // The raw index is written out on both the valid and the invalid path.
            errorFlag = message.index.ToString();
            // Valid when index is zero or contains every bit of at least one of the four masks;
            // for example, with a mask of 8, an index of 12 passes because 12 & 8 equals 8.
            bool isValid = message.index == 0
                || (message.index & MessageNode.GetInitialState()) == MessageNode.GetInitialState()
                || (message.index & MessageNode.GetEightFlag()) == MessageNode.GetEightFlag()
                || (message.index & MessageNode.GetThirtyTwoFlag()) == MessageNode.GetThirtyTwoFlag()
                || (message.index & MessageNode.GetSixteenFlag()) == MessageNode.GetSixteenFlag();
            if (isValid)
            {
                majorVersion = message.GetRank().ToString();
                subVersion = message.GetTier().ToString();
                productId = message.GetLevel().ToString();
                type = EntryKind.ToText(message.month);
                typeId = message.month.ToString();
                company = message.Priority.ToString();
                fingerprint = message.Fingerprint;
                fps = message.FPS;
                tag = message.GetTag();
                rawValue = message.GetRawValue();
                // A user count is reported only for Net and Multiple kinds; every other kind gets
                // a fixed resource text instead.
                if (message.month == EntryKind.Net || message.month == EntryKind.Multiple)
                {
                    licUsers = message.LicUsers.ToString();
                }
                else
                {
                    licUsers = ResourceLookup.GetString(1640);
                }
                runtimeType = message.Rate == 1 ? ResourceLookup.GetString(7534) : "";
                // Any exception raised while reading React is swallowed, which leaves react as an
                // empty string.
                try
                {
                    if (message.React != null)
                    {
                        react = message.React;
                    }
                }
                catch
                {
                }
                days = message.Days.ToString();
                daysRemaining = message.GetLimit().ToString();
                date = message.Date;
                update = Messages.NoUpdateText();
                // When seats are zero or fewer, update stays at the no-update text. Otherwise it
                // compares seats with level: a mismatch means an update case and a match means up
                // to date. An index of zero picks the short text, while a nonzero index builds a
                // longer text from quota and build.
                if (message.GetSeats() > 0)
                {
                    if (message.GetSeats() != message.GetLevel())
                    {
                        if (message.index == 0)
                        {
                            update = Messages.UpdateAvailableText();
                        }
                        else
                        {
                            update = string.Concat(new string[]
                            {
                                ResourceLookup.GetString(27068),
                                catalog.GetItemName(message.GetSeats()),
                                ResourceLookup.GetString(910),
                                message.GetQuota().ToString(),
                                ResourceLookup.GetString(27012),
                                message.GetBuild().ToString()
                            });
                        }
                    }
                    else
                    {
                        if (message.index == 0)
                        {
                            update = Messages.UpToDateText();
                        }
                        else
                        {
                            update = string.Concat(ResourceLookup.GetString(27098), message.GetQuota().ToString(), ResourceLookup.GetString(27012), message.GetBuild().ToString());
                        }
                    }
                }
                msg = message.Message;
                buildMajorVersion = message.GetQuota().ToString();
                buildSubVersion = message.GetBuild().ToString();
                buildId = message.GetSeats().ToString();
                licenseName = message.GetComment();
                // Device details are built only when an error source is named. A storage that is
                // found adds its name, when that name is non-empty, and its extension, when that
                // extension is non-null. A storage that is not found adds a fixed resource text
                // instead.
                if (message.GetErrorSource() != null && message.GetErrorSource().Length > 0)
                {
                    deviceDetails = Messages.DeviceLabel();
                    IStorage storage = repository.Find(message.GetErrorSource());
                    if (storage != null)
                    {
                        string storageName = storage.GetName();
                        deviceDetails += storageName != null && storageName.Length > 0
                            ? string.Concat(ResourceLookup.GetString(27126), storageName, ResourceLookup.GetString(27134))
                            : "";
                        string extension = storage.GetExtension();
                        deviceDetails += extension != null ? string.Concat(ResourceLookup.GetString(27140), extension) : "";
                    }
                    else
                    {
                        deviceDetails += ResourceLookup.GetString(27156);
                    }
                }
            }
            else
            {
                // On the invalid path only msg changes; an empty message is replaced by the
                // default text, and every other field keeps its initial value.
                msg = message.Message.Length != 0 ? message.Message : Messages.DefaultMessage();
            }
            // Attributes are appended in this fixed order; appending a name the node already has
            // replaces the earlier attribute, so calling this twice on one node does not duplicate
            // them.
            AppendAttribute(node, LicenseStatus.Name, name);
            AppendAttribute(node, LicenseStatus.MajorVersion, majorVersion);
            AppendAttribute(node, LicenseStatus.SubVersion, subVersion);
            AppendAttribute(node, LicenseStatus.ProductId, productId);
            AppendAttribute(node, LicenseStatus.Type, type);
            AppendAttribute(node, LicenseStatus.Date, date);
            AppendAttribute(node, LicenseStatus.Days, days);
            AppendAttribute(node, LicenseStatus.DaysRem, daysRemaining);
            AppendAttribute(node, LicenseStatus.UpdateStatus, update);
            AppendAttribute(node, LicenseStatus.Msg, msg);
            AppendAttribute(node, LicenseStatus.BuildMajorVersion, buildMajorVersion);
            AppendAttribute(node, LicenseStatus.BuildSubVersion, buildSubVersion);
            AppendAttribute(node, LicenseStatus.BuildId, buildId);
            AppendAttribute(node, LicenseStatus.LicenseName, licenseName);
            AppendAttribute(node, LicenseStatus.RuntimeType, runtimeType);
            AppendAttribute(node, LicenseStatus.React, react);
            AppendAttribute(node, LicenseStatus.TypeID, typeId);
            AppendAttribute(node, LicenseStatus.Fingerprint, fingerprint);
            AppendAttribute(node, LicenseStatus.FPS, fps);
            AppendAttribute(node, LicenseStatus.ReadBackupSlot(), rawValue);
            AppendAttribute(node, LicenseStatus.ReadNoticeText(), tag);
            AppendAttribute(node, LicenseStatus.ReadDeviceHandle(), deviceDetails);
            AppendAttribute(node, LicenseStatus.ErrFlag, errorFlag);
            AppendAttribute(node, LicenseStatus.Company, company);
            AppendAttribute(node, LicenseStatus.LicUsers, licUsers);
            // Both dates must differ from DateTime.MinValue, or neither date attribute is written.
            if (message.GetLastUpdate() != DateTime.MinValue && message.GetEndDate() != DateTime.MinValue)
            {
                AppendAttribute(node, LicenseStatus.ReadAuditLog(), ((DateParser)dateParser).FormatDate(message.GetLastUpdate()));
                AppendAttribute(node, LicenseStatus.ReadSignatureBlock(), ((DateParser)dateParser).FormatDate(message.GetEndDate()));
            }
        }

        internal void AppendAttribute(XmlNode node, string attributeName, string attributeValue)
        {
            // The attribute is created through the node's owner document, which XmlNode requires
            // before the attribute can be appended to that node.
            XmlAttribute attribute = node.OwnerDocument.CreateAttribute(attributeName);
            attribute.Value = attributeValue;
            node.Attributes.Append(attribute);
        }

        internal List<StateTracker> ParseVersionRanges(XmlNode node)
        {
            List<StateTracker> result = new List<StateTracker>();
            // Each node this resource-defined XPath selects becomes exactly one StateTracker in
            // the result, in document order.
            XmlNodeList nodes = node.SelectNodes(ResourceLookup.GetString(290));
            for (int i = 0; i < nodes.Count; i++)
            {
                int first = 0;
                int second = 0;
                int third = 0;
                // Each of the three parts is parsed on its own; a missing attribute or a
                // non-integer value leaves only that part at 0, so the values "3", "x" and a
                // missing attribute give (3, 0, 0).
                try
                {
                    first = int.Parse(nodes[i].Attributes[ResourceLookup.GetString(458)].Value);
                }
                catch
                {
                }
                try
                {
                    second = int.Parse(nodes[i].Attributes[ResourceLookup.GetString(466)].Value);
                }
                catch
                {
                }
                try
                {
                    third = int.Parse(nodes[i].Attributes[ResourceLookup.GetString(474)].Value);
                }
                catch
                {
                }
                // A tracker is added even when all three parses fail, giving (0, 0, 0) rather than
                // skipping the node.
                result.Add(new StateTracker(first, second, third));
            }
            return result;
        }
    }
}
