/*
 * Loads licence entries from an XML file into a list of MessageNode records, checking each against
 * a user limit, a config parser and a fingerprint tokenizer. LoadLicenceEntries confirms the file
 * exists and loads it without an XmlResolver. It then runs a cache step chosen by mode, which sets
 * lastUpdated, and passes the document to ReadLicenceEntries. ReadLicenceEntries finds the product
 * nodes, filters and validates them, and fills each accepted entry through ReadEntryDetails. That
 * method copies attributes, decodes the products attribute into child nodes and flags entries
 * whose fingerprint does not match. Errors are logged and swallowed, so callers get null or a
 * partial list instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using App.Codec;
using App.Licensing;
using App.Records;
using Configuration;
using DelimitedText;
using Logging;
using Tokenizing;

namespace Licensing6
{
    internal partial class LicenseReader
    {
        /// <summary>
        /// Failed is set only when LoadLicenceEntries catches an exception. A missing file leaves
        /// whatever value was there before.
        /// </summary>
        internal enum LoadState { Ok, Failed }

        private ILogger logger;

        /// <summary>
        /// Starts at binary zero, which is tick zero and equal to DateTime.MinValue. It is
        /// overwritten only for modes 1, 2 and 3, so other mode values leave the previous timestamp
        /// in place.
        /// </summary>
        internal DateTime lastUpdated;

        private ConfigParser configParser;

        private Base64Codec codec;

        internal LoadState loadStatus;

        /// <summary>
        /// Clears every field first, then stores the logger and builds a ConfigParser that logs
        /// through the same logger, plus the codec that ReadEntryDetails uses for the products
        /// attribute.
        /// </summary>
        internal LicenseReader(ILogger logger)
        {
            this.logger = null;
            this.lastUpdated = DateTime.FromBinary(0L);
            this.configParser = null;
            this.codec = null;
            this.loadStatus = LoadState.Ok;
            this.logger = logger;
            this.configParser = new ConfigParser(logger);
            this.codec = new Base64Codec();
        }

        /// <summary>
        /// Returns null, not an empty list, when the file is missing or loading throws. Otherwise
        /// it returns the list from ReadLicenceEntries. The for(;;) loop runs at most once; break
        /// serves as the early exit.
        /// </summary>
        internal List<MessageNode> LoadLicenceEntries(string path, int mode, int maxUsers, ITokenizer tokenizer)
        {
            List<MessageNode> result = null;
            // A new cache is built on every call, so nothing cached carries over between loads
            // apart from the lastUpdated value it produces.
            LicenceCaching.ILicenceCache cache = new LicenceCaching.ILicenceCache(logger);
            try
            {
                for (;;)
                {
                    if (!global::System.IO.File.Exists(path))
                    {
                        // Leaves result null and loadStatus unchanged, so callers cannot tell a
                        // missing file apart from the previous load's status.
                        logger?.LogMessage(-1, "config code." + path + "file doesn't exist");
                        break;
                    }
                    XmlDocument xmlDocument = new XmlDocument();
                    // With no resolver, Load does not fetch external DTDs or entities that the
                    // file references.
                    xmlDocument.XmlResolver = null;
                    xmlDocument.Load(path);
                    // Modes 1 and 2 run the same steps and differ only in the extra argument given
                    // to GetTimestamp. Any other mode value skips the cache step but still reads
                    // entries.
                    switch (mode)
                    {
                        case 1:
                            cache.Prepare(xmlDocument);
                            cache.Register(xmlDocument, path, "");
                            lastUpdated = cache.GetTimestamp(xmlDocument, path, "");
                            break;
                        case 2:
                            cache.Prepare(xmlDocument);
                            cache.Register(xmlDocument, path, "");
                            lastUpdated = cache.GetTimestamp(xmlDocument, path, "LW4");
                            break;
                        case 3:
                            // A MinValue result means no timestamp was found, and in that case
                            // Prepare is not called.
                            lastUpdated = cache.ReadTimestamp(xmlDocument);
                            if (lastUpdated != DateTime.MinValue)
                            {
                                cache.Prepare(xmlDocument);
                            }
                            break;
                    }
                    // The mode is passed on because mode 3 also restricts which product nodes are
                    // accepted.
                    result = this.ReadLicenceEntries(xmlDocument, mode, maxUsers, tokenizer);
                    loadStatus = LoadState.Ok;
                    break;
                }
            }
            catch (Exception ex)
            {
                // Mostly catches failures from Load or the cache calls, since ReadLicenceEntries
                // handles its own exceptions. The result stays null.
                logger?.LogMessage(1032, "prod info." + ex.Message);
                loadStatus = LoadState.Failed;
            }
            return result;
        }

        /// <summary>
        /// Always returns a list, which is empty when the root element is not recognized or the
        /// nested licences element is absent. Rejected products are still added, each with an error
        /// bit and message, so callers can report them. Accepted products are added only if no
        /// listed entry already has the same comment.
        /// </summary>
        internal List<MessageNode> ReadLicenceEntries(XmlDocument doc, int mode, int maxUsers, ITokenizer tokenizer)
        {
            List<MessageNode> list = new List<MessageNode>();
            try
            {
                try
                {
                    for (;;)
                    {
                        XmlNodeList xmlNodeList = null;
                        // The root may be the licences element itself, or a wrapper that contains
                        // it. Any other root name leaves xmlNodeList null, which ends processing
                        // with an empty list.
                        if (doc.DocumentElement.Name.Equals(LicenceCatalog.Licences))
                        {
                            xmlNodeList = doc.DocumentElement.SelectNodes(LicenceCatalog.ReadProductText());
                        }
                        else if (doc.DocumentElement.Name.Equals(LicenceCatalog.ReadLicenceText()))
                        {
                            XmlNode licencesNode = doc.DocumentElement.SelectSingleNode(LicenceCatalog.Licences);
                            if (licencesNode != null)
                            {
                                xmlNodeList = licencesNode.SelectNodes(LicenceCatalog.ReadProductText());
                            }
                            else
                            {
                                logger?.LogMessage(1042, "config code." + LicenceCatalog.Licences + "file doesn't exist");
                            }
                        }
                        logger?.LogMessage(1041, "nodesProd." + ((xmlNodeList != null) ? xmlNodeList.Count.ToString() : "null"));
                        if (xmlNodeList == null)
                        {
                            break;
                        }
                        for (int i = 0; i < xmlNodeList.Count; i++)
                        {
                            XmlNode xmlNode = xmlNodeList[i];
                            // Runs once per node. Each break here acts as a continue, moving on to
                            // the next product node.
                            for (;;)
                            {
                                ProductFilter filter = new ProductFilter();
                                if (mode == 3)
                                {
                                    // In mode 3, nodes whose type attribute differs from the
                                    // required name are skipped without being reported.
                                    string value = xmlNode.Attributes[LicenceData.Attributes.AttributeNames.Type].Value;
                                    if (!Kinds.EntryKind.GetRequiredName().Equals(value))
                                    {
                                        break;
                                    }
                                }
                                // Nodes without a non-empty licence attribute are dropped silently
                                // and never appear in the list.
                                if (!HasLicenceAttribute(xmlNode))
                                {
                                    break;
                                }
                                // The user count defaults to 1 when the Co attribute is absent and
                                // becomes 0 when it does not parse. For example, Co="abc" gives 0,
                                // which passes any non-negative maxUsers.
                                int num = 1;
                                try
                                {
                                    if (xmlNode.Attributes[LicenceData.Attributes.AttributeNames.Co] != null)
                                    {
                                        num = int.Parse(xmlNode.Attributes[LicenceData.Attributes.AttributeNames.Co].Value);
                                    }
                                }
                                catch
                                {
                                    num = 0;
                                }
                                filter.Product = new MessageNode();
                                filter.Product.ProdName = GetAttributeValue(xmlNode, LicenceData.Attributes.AttributeNames.Name);
                                if (filter.Product.ProdName.Length == 0)
                                {
                                    filter.Product.ProdName = ResourceNamespace.Messages.GetUnknownProduct();
                                }
                                bool flag = false;
                                // For example, Co="5" with maxUsers 3 fails. The entry gets the
                                // loop-result bit and the user-count message and is added without
                                // ReadEntryDetails, so it carries only its name.
                                bool flag2 = num <= maxUsers;
                                if (!flag2)
                                {
                                    filter.Product.index |= MessageNode.GetLoopResult();
                                    filter.Product.Message = ResourceNamespace.Messages.GetUserCountError();
                                    logger?.LogMessage(1044, "UserCntVerify error");
                                }
                                else
                                {
                                    // Runs only when the user count is within the limit. A false
                                    // result marks the entry as a configuration error.
                                    flag = configParser.ParseNode(xmlNode, num);
                                    if (!flag)
                                    {
                                        filter.Product.index |= MessageNode.GetLoopResult();
                                        filter.Product.Message = ResourceNamespace.Messages.GetConfigurationError();
                                    }
                                }
                                if (flag)
                                {
                                    ReadEntryDetails(filter.Product, xmlNode, tokenizer);
                                    // Duplicates are detected by comment, which ReadEntryDetails
                                    // takes from the LN attribute. A second node with the same LN
                                    // is therefore dropped even if its name differs.
                                    if (list.Find(filter.MatchesName) == null)
                                    {
                                        list.Add(filter.Product);
                                    }
                                }
                                else
                                {
                                    list.Add(filter.Product);
                                }
                                break;
                            }
                        }
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // Ends the node loop. Entries added before the failure are still returned.
                    logger?.LogMessage(1031, "prod info." + ex.Message);
                }
            }
            catch (Exception ex2)
            {
                logger?.LogMessage(1032, "prod info." + ex2.Message);
            }
            return list;
        }

        /// <summary>
        /// Returns true only when the licence attribute exists and is non-empty. Any exception,
        /// such as a node with no attribute collection, yields false.
        /// </summary>
        private bool HasLicenceAttribute(XmlNode node)
        {
            bool result = false;
            try
            {
                bool flag = node.Attributes[LicenceData.Attributes.AttributeNames.GetLicence()] != null;
                if (flag)
                {
                    result = (node.Attributes[LicenceData.Attributes.AttributeNames.GetLicence()].Value.Length > 0);
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Returns an empty string for a missing attribute, which is why callers test Length or
        /// compare with "".
        /// </summary>
        internal string GetAttributeValue(XmlNode node, string name)
        {
            bool flag = node.Attributes[name] != null;
            string result;
            if (flag)
            {
                result = node.Attributes[name].Value;
            }
            else
            {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Copies the node's attributes onto the entry. Numeric and date attributes that fail to
        /// parse are ignored, leaving the entry's previous values. It then decodes the products
        /// attribute, checks the fingerprint and builds one child per extra product block.
        /// </summary>
        internal void ReadEntryDetails(MessageNode entry, XmlNode node, ITokenizer tokenizer)
        {
            string label2 = GetAttributeValue(node, LicenceData.Attributes.AttributeNames.GetLabel2());
            if (label2.Length > 0)
            {
                entry.SetLabel2(label2);
            }
            string typeName = GetAttributeValue(node, LicenceData.Attributes.AttributeNames.Type);
            if (typeName.Length == 0)
            {
                // When the type attribute is empty, a localized resource string is used as the
                // type name before it is mapped to a kind.
                typeName = Localization2.ResourceLookup.GetString(8426);
            }
            // The kind set here drives the user-count defaults, the Days adjustment and the
            // fingerprint match mode below.
            entry.SetMonth(Kinds.EntryKind.FromName(typeName));
            string rateText = GetAttributeValue(node, LicenceData.Attributes.AttributeNames.RT);
            if (rateText.Length > 0)
            {
                try
                {
                    entry.Rate = int.Parse(rateText);
                }
                catch
                {
                }
            }
            entry.SetComment(GetAttributeValue(node, LicenceData.Attributes.AttributeNames.LN));
            entry.SetLabel(GetAttributeValue(node, LicenceData.Attributes.AttributeNames.GetLabel()));

            // An explicit Users attribute wins, and it stays 0 if it does not parse. Without one,
            // the default depends on kind: Net and Multiple give 0, Freeware and GetTd give -1,
            // and all others give 1.
            int users = 0;
            string usersText = GetAttributeValue(node, LicenceData.Attributes.AttributeNames.Users);
            if (usersText.Length > 0)
            {
                try
                {
                    users = int.Parse(usersText);
                }
                catch (Exception)
                {
                }
            }
            else if (entry.month == Kinds.EntryKind.Net)
            {
                users = 0;
            }
            else if (entry.month == Kinds.EntryKind.Freeware)
            {
                users = -1;
            }
            else if (entry.month == Kinds.EntryKind.GetTd())
            {
                users = -1;
            }
            else if (entry.month == Kinds.EntryKind.Multiple)
            {
                users = 0;
            }
            else
            {
                users = 1;
            }
            entry.LicUsers = users;

            string daysText = GetAttributeValue(node, LicenceData.Attributes.AttributeNames.Days);
            if (daysText.Length > 0)
            {
                try
                {
                    entry.Days = int.Parse(daysText);
                }
                catch (Exception)
                {
                }
            }
            // A negative day count on a GetPx entry is replaced by 30. For example, Days="-5"
            // becomes 30. Other kinds keep negative values.
            bool flag = entry.Days < 0 && entry.month == Kinds.EntryKind.GetPx();
            if (flag)
            {
                entry.Days = 30;
            }
            entry.Date = GetAttributeValue(node, LicenceData.Attributes.AttributeNames.Date);

            string dateText = GetAttributeValue(node, LicenceData.Attributes.AttributeNames.GetStartDate());
            if (dateText != "")
            {
                try
                {
                    // Parsing with en-US culture reads dates month-first, whatever the machine's
                    // culture. A value that does not parse leaves the start date unset.
                    entry.SetStartDate(DateTime.Parse(dateText, CultureInfo.CreateSpecificCulture("en-US")));
                }
                catch
                {
                }
            }
            // The end date comes from the attribute named by GetDisplay, parsed the same way.
            dateText = GetAttributeValue(node, LicenceData.Attributes.AttributeNames.GetDisplay());
            if (dateText != "")
            {
                try
                {
                    entry.SetEndDate(DateTime.Parse(dateText, CultureInfo.CreateSpecificCulture("en-US")));
                }
                catch
                {
                }
            }
            // Priority reads the same Co attribute as the user-count check. When Co is absent,
            // parsing "" throws and Priority keeps its previous value.
            string priorityText = GetAttributeValue(node, LicenceData.Attributes.AttributeNames.Co);
            try
            {
                entry.Priority = int.Parse(priorityText);
            }
            catch
            {
            }
            entry.Fingerprint = GetAttributeValue(node, LicenceData.Attributes.AttributeNames.FP);
            entry.FPS = GetAttributeValue(node, LicenceData.Attributes.AttributeNames.FPS);
            entry.SetTag(GetAttributeValue(node, LicenceData.Attributes.AttributeNames.GetLimit()));
            entry.SetDirty(true);

            string productsText = GetAttributeValue(node, LicenceData.Attributes.AttributeNames.Products);
            // The products text is turned into bytes. ReadSextet yields the number of blocks, and
            // block 0 is decoded into the entry itself.
            byte[] products = codec.EncodeAscii(productsText);
            uint count = codec.ReadSextet(products);
            codec.EncodeBlock(products, 0, entry);

            string fingerprints = GetAttributeValue(node, LicenceData.Attributes.AttributeNames.FPS);
            string fingerprint = GetAttributeValue(node, LicenceData.Attributes.AttributeNames.FP);
            // The FPS value picks the check. Empty, TertiaryMessage or SecondaryMessage skips it.
            // QuaternaryMessage matches the single FP value. PrimaryMessage matches FP split on
            // semicolons. Any other value marks the licence invalid.
            if (fingerprints.Length > 0 && !fingerprints.Equals(RandomSource.ResourceStrings.TertiaryMessage()))
            {
                if (fingerprints.Equals(RandomSource.ResourceStrings.QuaternaryMessage()))
                {
                    bool matched = false;
                    if (fingerprint != null)
                    {
                        // The single fingerprint is tried with match mode 0, and it is stored on
                        // the entry whether or not it matches.
                        matched = tokenizer.TryMatch(new List<string>() { fingerprint }, 0);
                        entry.SetFingerprintValue(fingerprint);
                    }
                    if (!matched)
                    {
                        // Sets the quad flag and replaces the message. Children copied below
                        // inherit this flag.
                        entry.index |= MessageNode.GetQuadFlag();
                        entry.Message = ResourceNamespace.Messages.GetInvalidLicence();
                    }
                }
                else if (fingerprints.Equals(RandomSource.ResourceStrings.PrimaryMessage()))
                {
                    List<string> parts = new List<string>();
                    // Splits the FP attribute into parts. The match mode then depends on kind: 1
                    // for GetPx, 3 for GetTd and 2 otherwise.
                    DelimitedTextParser.SplitOnSemicolons(fingerprint, ref parts);
                    bool matched = false;
                    if (entry.month == Kinds.EntryKind.GetPx())
                    {
                        matched = tokenizer.TryMatch(parts, 1);
                    }
                    else if (entry.month == Kinds.EntryKind.GetTd())
                    {
                        matched = tokenizer.TryMatch(parts, 3);
                    }
                    else
                    {
                        matched = tokenizer.TryMatch(parts, 2);
                    }
                    if (!matched)
                    {
                        entry.index |= MessageNode.GetQuadFlag();
                        entry.Message = ResourceNamespace.Messages.GetInvalidLicence();
                    }
                }
                else if (!fingerprints.Equals(RandomSource.ResourceStrings.SecondaryMessage()))
                {
                    entry.index |= MessageNode.GetQuadFlag();
                    entry.Message = ResourceNamespace.Messages.GetInvalidLicence();
                }
            }

            // Blocks 1 to count-1 become children. For example, a count of 3 gives two children,
            // and a count of 0 or 1 gives none. Each child takes the parent's kind, user count and
            // full index flags, so a fingerprint failure marks every child too.
            for (int i = 1; i < count; i++)
            {
                MessageNode child = new MessageNode();
                entry.children.Add(child);
                codec.EncodeBlock(products, i, child);
                child.SetMonth(entry.GetMonth());
                child.LicUsers = entry.LicUsers;
                child.index = entry.index;
            }
        }

        /// <summary>
        /// Carries the candidate product so MatchesName can serve as the predicate for List.Find,
        /// matching any listed entry whose comment equals the candidate's.
        /// </summary>
        private sealed class ProductFilter
        {
            internal bool MatchesName(MessageNode x) => x.GetComment() == Product.GetComment();

            public MessageNode Product;
        }
    }
}
