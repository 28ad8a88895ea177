/*
 * Turns an in-memory license model into XML reports and matches requested product versions against
 * the licenses it holds. RebuildLicenses fills the products and licenseNodes lists through a
 * DependencyResolver. CreateLicenseDocument, BuildFeatureDocument, WriteProducts and
 * TryApplyLicense only read those two lists, so until RebuildLicenses has run they see empty
 * lists. UpdateLicenseStatus refreshes installedProducts from the catalog and stamps tokens on it
 * for CreateProductLicenseXml to write. The other Create*Xml methods query the catalog afresh on
 * each call, and the two static helpers at the end pick a resource format string for a pair of
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Kinds;
using App.Records;
using Licensing5;
using Scheduling2;
using RandomSource;
using Logging;
using Localization2;
using Repository;
using Catalog;
using App.Config;
using LicenseTracking;
using DateTimeParsing;
using FlowStates;
using App.XmlConfig;
using LicenseReporting;
using Dependencies;
using App.Licensing;
using Constants;

namespace Licensing3
{
    /// <summary>
    /// Holds the builder's shared state: the injected services plus the product and license lists
    /// that RebuildLicenses refills and the writer methods read.
    /// </summary>
    class LicenseDocumentBuilder
    {
        /// <summary>
        /// Stored as object and cast back to ILogger whenever an XmlHelper or DependencyResolver is
        /// created.
        /// </summary>
        object logger;
        object repository;
        /// <summary>
        /// Product entries produced by MergeIntervals; each one's Exceptions list holds the
        /// LicenseNode entries written or matched for that product.
        /// </summary>
        List<Appointment> products;
        List<LicenseNode> licenseNodes;
        /// <summary>
        /// Replaced wholesale by UpdateLicenseStatus; read only by CreateProductLicenseXml.
        /// </summary>
        List<LicenseInfo> installedProducts;
        object licenseWriter;
        object catalog;
        object dateParser;
        /// <summary>
        /// Holds the IClock passed to the constructor; TryApplyLicense casts it back to read the
        /// grace period.
        /// </summary>
        internal object Counter;
        internal LicenseDocumentBuilder(
            ILogger log,
            IRepository repo,
            ICatalog productCatalog,
            IClock clock)
        {
            // Every field first gets a default, and the injected services then overwrite logger,
            // repository, catalog and Counter; the lists start empty, so writers called before
            // RebuildLicenses emit no product entries.
            logger = null;
            repository = null;
            products = new List<Appointment>();
            licenseNodes = new List<LicenseNode>();
            installedProducts = new List<LicenseInfo>();
            licenseWriter = null;
            catalog = null;
            dateParser = new DateParser();
            Counter = null;
            logger = log;
            repository = repo;
            catalog = productCatalog;
            Counter = clock;
            // The writer shares the builder's logger and is reused by every XML method that casts
            // licenseWriter.
            licenseWriter = new LicenseXmlWriter( log );

        }

        /// <summary>
        /// Returns the same list object that RebuildLicenses clears and refills, so a caller
        /// holding it sees its contents change on the next rebuild.
        /// </summary>
        internal List<Appointment> GetProducts() { return products; }
        
        internal void RebuildLicenses(List<MessageNode> messages)
        {
            // Both lists are cleared first so that repeated rebuilds do not pile up entries from
            // earlier message sets.
            products.Clear();
            licenseNodes.Clear();
            // A new resolver per call; the four steps below receive the lists in this fixed order,
            // and products is handed only to MergeIntervals.
            DependencyResolver resolver = new DependencyResolver( (ILogger)logger );
            resolver.CollectUnresolved( messages, licenseNodes );
            resolver.DistributeSizes( licenseNodes );
            resolver.MergeIntervals( licenseNodes, products );
            resolver.CollectResolved( messages, licenseNodes );
        }

        /// <summary>
        /// Builds the document by hand rather than through XmlHelper: declaration, root element, a
        /// products element tagged with a Name attribute, then one Net container that holds the
        /// per-product entries.
        /// </summary>
        internal XmlDocument CreateLicenseDocument()
        {
            XmlDocument result = new XmlDocument();
            XmlDeclaration xmlDeclaration = result.CreateXmlDeclaration((string)XmlHelper.Version, (string)XmlHelper.XmlEncoding(), null);
            result.AppendChild(xmlDeclaration);
            XmlNode rootNode = result.CreateElement(ResourceLookup.GetString(1688));
            result.AppendChild(rootNode);
            XmlNode productsNode = result.CreateElement(LicenseStatus.ReadSecondaryEntry());
            rootNode.AppendChild(productsNode);
            XmlAttribute xmlAttribute = result.CreateAttribute(LicenseStatus.Name);
            xmlAttribute.Value = LicenseStatus.FctGetLic;
            productsNode.Attributes.Append(xmlAttribute);
            // Any exception while adding entries stops the loop, and the document built up to that
            // point is still returned.
            try
            {
                XmlNode xmlNode = result.CreateElement(LicenseStatus.Net);
                productsNode.AppendChild(xmlNode);
                for (int i = 0; i < products.Count; i++)
                {
                    Appointment prodInfo = products[i];
                    // Products with a Sequence of zero or less, or with no exceptions, are left
                    // out; for example Sequence 3 with two exceptions gives one element built from
                    // Exceptions[0] with User="3".
                    if (prodInfo.Sequence > 0 && prodInfo.Exceptions.Count > 0)
                    {
                        LicenseNode inUseLic = prodInfo.Exceptions[0];
                        // xmlNode.OwnerDocument is result, so the new element belongs to the
                        // document being returned.
                        XmlNode xmlNode2 = xmlNode.OwnerDocument.CreateElement(LicenseStatus.LicenseText);
                        xmlNode.AppendChild(xmlNode2);
                        ((LicenseXmlWriter)licenseWriter).AppendAttribute(xmlNode2, LicenseStatus.Name, (string)prodInfo.m_Name);
                        ((LicenseXmlWriter)licenseWriter).AppendAttribute(xmlNode2, LicenseStatus.MajorVersion, inUseLic.rank.ToString());
                        ((LicenseXmlWriter)licenseWriter).AppendAttribute(xmlNode2, LicenseStatus.SubVersion, inUseLic.tier.ToString());
                        ((LicenseXmlWriter)licenseWriter).AppendAttribute(xmlNode2, LicenseStatus.ProductId, inUseLic.level.ToString());
                        ((LicenseXmlWriter)licenseWriter).AppendAttribute(xmlNode2, LicenseStatus.User, prodInfo.Sequence.ToString());
                        ((LicenseXmlWriter)licenseWriter).AppendAttribute(xmlNode2, LicenseStatus.BuildId, ResourceLookup.GetString(1640));
                        ((LicenseXmlWriter)licenseWriter).AppendAttribute(xmlNode2, LicenseStatus.BuildMajorVersion, ResourceLookup.GetString(1640));
                        ((LicenseXmlWriter)licenseWriter).AppendAttribute(xmlNode2, LicenseStatus.BuildSubVersion, ResourceLookup.GetString(1640));
                        ((LicenseXmlWriter)licenseWriter).AppendAttribute(xmlNode2, LicenseStatus.Date, (string)inUseLic.dateText);
                        ((LicenseXmlWriter)licenseWriter).AppendAttribute(xmlNode2, LicenseStatus.Days, inUseLic.dayCount.ToString());
                        // One nested element per entry in inUseLic.Children, each taking its
                        // version attributes from inUseLic.
                        for (int j = 0; j < inUseLic.Children.Count; j++)
                        {
                            XmlNode appendChild = xmlNode2.OwnerDocument.CreateElement(LicenseStatus.LicenseText);
                            xmlNode2.AppendChild(appendChild);
                            ((LicenseXmlWriter)licenseWriter).AppendAttribute(appendChild, LicenseStatus.MajorVersion, inUseLic.rank.ToString());
                            ((LicenseXmlWriter)licenseWriter).AppendAttribute(appendChild, LicenseStatus.SubVersion, inUseLic.tier.ToString());
                            ((LicenseXmlWriter)licenseWriter).AppendAttribute(appendChild, LicenseStatus.ProductId, inUseLic.level.ToString());
                            ((LicenseXmlWriter)licenseWriter).AppendAttribute(appendChild, LicenseStatus.BuildId, ResourceLookup.GetString(1640));
                            ((LicenseXmlWriter)licenseWriter).AppendAttribute(appendChild, LicenseStatus.BuildMajorVersion, ResourceLookup.GetString(1640));
                            ((LicenseXmlWriter)licenseWriter).AppendAttribute(appendChild, LicenseStatus.BuildSubVersion, ResourceLookup.GetString(1640));
                        }
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Stays null if XmlHelper.CreateDocument throws; if a later step throws, the empty catch
        /// returns the document with whatever was appended before the failure.
        /// </summary>
        internal XmlDocument BuildFeatureDocument()
        {
            XmlDocument xmlDocument = null;
            try
            {
                XmlHelper xmlHelper = new XmlHelper((ILogger)logger);
                xmlDocument = xmlHelper.CreateDocument(LicenseStatus.FctGetProdLic);
                // If the document has no such node, xmlNode is null and the AppendChild below
                // throws, which the catch absorbs.
                XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(LicenseStatus.ReadSecondaryEntry());
                XmlNode xmlNode2 = xmlDocument.CreateElement(LicenseStatus.PerProcessorClientLimit);
                xmlNode.AppendChild(xmlNode2);
                // Product entries go under the first container and license policies under the
                // second, both children of the same section node.
                WriteProductEntries(xmlNode2);
                XmlNode xmlNode3 = xmlDocument.CreateElement(LicenseStatus.PerProcessorLimit);
                xmlNode.AppendChild(xmlNode3);
                // Every license node from the last rebuild becomes a policy element, in list
                // order.
                int j = 0;
                while (j < licenseNodes.Count)
                {
                    WriteSpecItems(xmlNode3, licenseNodes[j]);
                    j++;
                }
            }
            catch
            {
            }
            return xmlDocument;
        }

        /// <summary>
        /// Flattens all products: every exception of every product is written as a policy element
        /// directly under parent, grouped by product order.
        /// </summary>
        internal void WriteProducts(XmlNode parent)
        {
            for (int i = 0; i < products.Count; i++)
            {
                Appointment prodInfo = products[i];
                for (int j = 0; j < prodInfo.Exceptions.Count; j++)
                {
                    WriteSpecItems(parent, prodInfo.Exceptions[j]);
                }
            }
        }

        /// <summary>
        /// Writes one element per product with its counts, version triple, type, day counts and
        /// date range, then nests a feature element for each of its exceptions.
        /// </summary>
        internal void WriteProductEntries(XmlNode parent)
        {
            XmlHelper xmlHelper = new XmlHelper((ILogger)logger);
            int i = 0;
            while (i < products.Count)
            {
                Appointment prodInfo = products[i];
                XmlNode newChild = parent.OwnerDocument.CreateElement(LicenseStatus.PerProcessorCount);
                parent.AppendChild(newChild);
                // These numbers use ToString with the current culture, unlike the catalog writers
                // further down, which pass NumberFormatInfo.InvariantInfo.
                xmlHelper.AddAttribute(newChild, LicenseStatus.EffUsers, prodInfo.Sequence.ToString());
                xmlHelper.AddAttribute(newChild, LicenseStatus.User, prodInfo.licensedUsers.ToString());
                xmlHelper.AddAttribute(newChild, LicenseStatus.Name, (string)prodInfo.m_Name);
                xmlHelper.AddAttribute(newChild, LicenseStatus.ProductId, prodInfo.level.ToString());
                xmlHelper.AddAttribute(newChild, LicenseStatus.MajorVersion, prodInfo.rank.ToString());
                xmlHelper.AddAttribute(newChild, LicenseStatus.SubVersion, prodInfo.tier.ToString());
                xmlHelper.AddAttribute(newChild, LicenseStatus.TypeID, prodInfo.month.ToString());
                xmlHelper.AddAttribute(newChild, LicenseStatus.Days, prodInfo.dayCount.ToString());
                xmlHelper.AddAttribute(newChild, LicenseStatus.DaysRem, prodInfo.limit.ToString());
                xmlHelper.AddAttribute(newChild, LicenseStatus.FPS, prodInfo.FPS);
                // Start and end dates both go through the DateParser instance created in the
                // constructor.
                xmlHelper.AddAttribute(newChild, LicenseStatus.ReadAuditLog(), ((DateParser)dateParser).FormatDate(prodInfo.GetStartDate()));
                xmlHelper.AddAttribute(newChild, LicenseStatus.ReadSignatureBlock(), ((DateParser)dateParser).FormatDate(prodInfo.GetEndDate()));
                for (int j = 0; j < prodInfo.Exceptions.Count; j++)
                {
                    WriteFeature(newChild, prodInfo.Exceptions[j]);
                }
                i++;
            }
        }

        /// <summary>
        /// Writes one reference element named by the feature's comment and nests up to two lists
        /// under it; each list container is created only when its source list is non-empty, so no
        /// empty containers appear.
        /// </summary>
        internal void WriteFeature(XmlNode parent, LicenseNode feature)
        {
            XmlHelper xmlHelper = new XmlHelper((ILogger)logger);
            XmlNode xmlNode = parent.OwnerDocument.CreateElement(LicenseStatus.PPRef);
            xmlHelper.AddAttribute(xmlNode, LicenseStatus.LicenseName, feature.GetComment());
            parent.AppendChild(xmlNode);
            // For example, two dependents and no sub-items give the reference element one
            // container holding two reference elements and no second container.
            if (feature.Dependents.Count > 0)
            {
                XmlNode xmlNode2 = parent.OwnerDocument.CreateElement(LicenseStatus.PerProcessorBasic);
                xmlNode.AppendChild(xmlNode2);
                for (int k = 0; k < feature.Dependents.Count; k++)
                {
                    XmlNode xmlNode4 = xmlNode2.OwnerDocument.CreateElement(LicenseStatus.PPRef);
                    xmlHelper.AddAttribute(xmlNode4, LicenseStatus.LicenseName, feature.Dependents[k].GetComment());
                    xmlNode2.AppendChild(xmlNode4);
                }
            }
            if (feature.SubItems.Count > 0)
            {
                XmlNode xmlNode3 = parent.OwnerDocument.CreateElement(LicenseStatus.PPUpds);
                xmlNode.AppendChild(xmlNode3);
                for (int l = 0; l < feature.SubItems.Count; l++)
                {
                    XmlNode xmlNode6 = xmlNode3.OwnerDocument.CreateElement(LicenseStatus.PPRef);
                    xmlHelper.AddAttribute(xmlNode6, LicenseStatus.LicenseName, feature.SubItems[l].GetComment());
                    xmlNode3.AppendChild(xmlNode6);
                }
            }
        }

        /// <summary>
        /// Writes a policy element carrying the users and position, then a license text element
        /// filled from license.Context plus one nested text element for each child of that context.
        /// </summary>
        internal void WriteSpecItems(XmlNode parent, LicenseNode license)
        {
            XmlHelper xmlHelper = new XmlHelper((ILogger)logger);
            XmlNode selectSingleNode = parent.OwnerDocument.CreateElement(LicenseStatus.PerProcessorPolicy);
            parent.AppendChild(selectSingleNode);
            xmlHelper.AddAttribute(selectSingleNode, LicenseStatus.User, license.licensedUsers.ToString());
            xmlHelper.AddAttribute(selectSingleNode, LicenseStatus.EffUsers, license.Position.ToString());
            XmlNode selectSingleNode2 = selectSingleNode.OwnerDocument.CreateElement(LicenseStatus.LicenseText);
            selectSingleNode.AppendChild(selectSingleNode2);
            ((LicenseXmlWriter)licenseWriter).WriteLicenseFields(selectSingleNode2, (MessageNode)license.Context, (IRepository)repository, (ICatalog)catalog);
            for (int i = 0; i < ((MessageNode)license.Context).children.Count; i++)
            {
                XmlNode appendChild = selectSingleNode2.OwnerDocument.CreateElement(LicenseStatus.LicenseText);
                selectSingleNode2.AppendChild(appendChild);
                ((LicenseXmlWriter)licenseWriter).WriteLicenseFields(appendChild, ((MessageNode)license.Context).children[i], (IRepository)repository, (ICatalog)catalog);
            }
        }

        /// <summary>
        /// Searches the rebuilt products for a license that covers the tracker's
        /// Width/Height/Depth, treated as level/rank/tier, and on success copies the license
        /// details back into the tracker.
        /// </summary>
        internal bool TryApplyLicense(ref StateTracker tracker)
        {
            LicenseNode requested = new LicenseNode();
            requested.level = tracker.Width;
            requested.rank = tracker.Height;
            requested.tier = tracker.Depth;
            Appointment owner = null;
            LicenseNode match = null;
            // The loop ends at the first match, so the earliest product in list order, and within
            // it the earliest exception, wins.
            for (int i = 0; i < products.Count && match == null; i++)
            {
                Appointment candidate = products[i];
                // Products whose month is EntryKind.Net are never searched.
                if (candidate.month != EntryKind.Net)
                {
                    for (int j = 0; j < candidate.Exceptions.Count && match == null; j++)
                    {
                        if (candidate.Exceptions[j].IsCoveredBy(requested, false))
                        {
                            match = candidate.Exceptions[j];
                        }
                    }

                    // owner is set only alongside match, so owner is non-null whenever match is,
                    // which the check below relies on.
                    if (match != null)
                    {
                        owner = candidate;
                    }
                }
            }

            // A renewal date of DateTime.MinValue means no expiry check; otherwise the clock's
            // GetMinute value is added as hours, so with renewalDate 10:00 and a value of 2 the
            // match is dropped once the local time passes 12:00.
            if (match != null && owner.renewalDate != DateTime.MinValue)
            {
                int num = ((IClock)Counter).GetMinute();
                if (owner.renewalDate.AddHours((double)num) < DateTime.Now)
                {
                    match = null;
                }
            }

            // Because tracker is passed by ref, these assignments reach the caller's variable even
            // if StateTracker is a value type.
            if (match != null)
            {
                tracker.Payload = match.m_Name;
                tracker.Marker = match.level;
                tracker.Counter = match.rank;
                tracker.Offset = match.tier;
                // The name is filled in only when it is still empty and the matched level equals
                // the requested Width.
                if (tracker.m_Name == "" && tracker.Marker == tracker.Width)
                {
                    tracker.m_Name = tracker.Payload;
                }

                tracker.Revision = owner.Sequence;
                tracker.Owner = match.Edition;
                // Context comes from a resource string when the owner's kind equals
                // EntryKind.GetNetType(), otherwise from the owner's FPS value.
                if (owner.month == EntryKind.GetNetType())
                {
                    tracker.Context = ResourceStrings.SecondaryMessage();
                }
                else
                {
                    tracker.Context = owner.FPS;
                }

                tracker.CreatedAt = owner.renewalDate;
            }

            // On false the tracker is returned unchanged, because every assignment sits inside the
            // match branch.
            return match != null;
        }
        
        /// <summary>
        /// Replaces installedProducts with a fresh catalog list, then marks each item with the
        /// month of any message that has index 0, a non-Net month and a rule accepting the item's
        /// level/rank/tier.
        /// </summary>
        internal void UpdateLicenseStatus(List<MessageNode> messages)
        {
            installedProducts = ((ICatalog)catalog).GetItems(false, false);
            for (int i = 0; i < installedProducts.Count; i++)
            {
                int level = installedProducts[i].level;
                int rank = installedProducts[i].rank;
                int tier = installedProducts[i].tier;
                // Every message is checked without breaking out, so when several match, the last
                // matching message's month is the token kept.
                for (int j = 0; j < messages.Count; j++)
                {
                    MessageNode ul = messages[j];
                    if (ul.index == 0 && ul.month != EntryKind.Net && ul.EvaluateRule(level, rank, tier))
                    {
                        // Items that no message matches keep whatever token the catalog returned.
                        installedProducts[i].token = ul.month.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Writes the list cached by UpdateLicenseStatus; before its first call that list is empty,
        /// and the document has no product entries.
        /// </summary>
        internal XmlDocument CreateProductLicenseXml()
        {
            XmlHelper xmlHelper = new XmlHelper((ILogger)logger);
            XmlDocument xmlDocument = xmlHelper.CreateDocument(LicenseStatus.FctInstProd);
            XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(LicenseStatus.ReadSecondaryEntry());
            int i = 0;
            while (i < installedProducts.Count)
            {
                XmlNode xmlNode2 = xmlHelper.AddChildElement(xmlNode, LicenceCatalog.InstProducts);
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.Name, (string)installedProducts[i].m_Name);
                // Invariant formatting keeps the numbers in plain digits whatever the current
                // culture is.
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.ProductId, installedProducts[i].level.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.MajorVersion, installedProducts[i].rank.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.SubVersion, installedProducts[i].tier.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.ServicePack, installedProducts[i].slot.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.ReleaseVersion, installedProducts[i].bucket.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.Licensed, (string)installedProducts[i].token);
                i++;
            }
            return xmlDocument;
        }

        /// <summary>
        /// Queries the catalog on each call with GetItems(true, true) instead of using
        /// installedProducts, and writes the same seven attributes per item.
        /// </summary>
        internal XmlDocument CreateLicenseStateXml()
        {
            XmlHelper xmlHelper = new XmlHelper((ILogger)logger);
            XmlDocument xmlDocument = xmlHelper.CreateDocument(LicenseStatus.FctInstProdAndSP);
            XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(LicenseStatus.ReadSecondaryEntry());
            List<LicenseInfo> list = ((ICatalog)catalog).GetItems(true, true);
            int i = 0;
            while (i < list.Count)
            {
                XmlNode xmlNode2 = xmlHelper.AddChildElement(xmlNode, LicenceCatalog.InstProd);
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.Name, (string)list[i].m_Name);
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.ProductId, list[i].level.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.MajorVersion, list[i].rank.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.SubVersion, list[i].tier.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.ServicePack, list[i].slot.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.ReleaseVersion, list[i].bucket.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.Licensed, (string)list[i].token);
                i++;
            }
            return xmlDocument;
        }

        /// <summary>
        /// Same layout as CreateLicenseStateXml, but fed from GetSortedItems and with a different
        /// document type name.
        /// </summary>
        internal XmlDocument CreateProductPartsXml()
        {
            XmlHelper xmlHelper = new XmlHelper((ILogger)logger);
            XmlDocument xmlDocument = xmlHelper.CreateDocument(LicenseStatus.FctInstProdAndSP32);
            XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(LicenseStatus.ReadSecondaryEntry());
            List<LicenseInfo> list = ((ICatalog)catalog).GetSortedItems(true, true);
            int i = 0;
            while (i < list.Count)
            {
                XmlNode xmlNode2 = xmlHelper.AddChildElement(xmlNode, LicenceCatalog.InstProd);
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.Name, (string)list[i].m_Name);
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.ProductId, list[i].level.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.MajorVersion, list[i].rank.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.SubVersion, list[i].tier.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.ServicePack, list[i].slot.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.ReleaseVersion, list[i].bucket.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.Licensed, (string)list[i].token);
                i++;
            }
            return xmlDocument;
        }

        /// <summary>
        /// Same layout again, fed from GetFilteredItems and with its own document type name.
        /// </summary>
        internal XmlDocument CreateSubscriptionXml()
        {
            XmlHelper xmlHelper = new XmlHelper((ILogger)logger);
            XmlDocument xmlDocument = xmlHelper.CreateDocument(LicenseStatus.FctInstProdAndSP64);
            XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(LicenseStatus.ReadSecondaryEntry());
            List<LicenseInfo> list = ((ICatalog)catalog).GetFilteredItems(true, true);
            int i = 0;
            // The count is read once, before the loop, and used as the loop bound.
            int count = list.Count;
            while (i < count)
            {
                XmlNode xmlNode2 = xmlHelper.AddChildElement(xmlNode, LicenceCatalog.InstProd);
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.Name, (string)list[i].m_Name);
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.ProductId, list[i].level.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.MajorVersion, list[i].rank.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.SubVersion, list[i].tier.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.ServicePack, list[i].slot.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.ReleaseVersion, list[i].bucket.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));
                xmlHelper.AddAttribute(xmlNode2, LicenseStatus.Licensed, (string)list[i].token);
                i++;
            }
            return xmlDocument;
        }

        /// <summary>
        /// Writes one Product element per StringMap entry, with the value as Name and the key as
        /// ProductId, in dictionary enumeration order.
        /// </summary>
        internal XmlDocument CreateWellKnownProductsXml()
        {
            XmlHelper xmlHelper = new XmlHelper((ILogger)logger);
            XmlDocument xmlDocument = xmlHelper.CreateDocument(LicenseStatus.FctWellKnownProducts);
            XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(LicenseStatus.ReadSecondaryEntry());
            Localization3.StringMap stringTable = new Localization3.StringMap();
            // The using block disposes the enumerator once the loop ends.
            using (Dictionary<string, string>.Enumerator enumerator = stringTable.Mappings.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<string, string> keyValuePair = enumerator.Current;
                    XmlNode newChild = xmlHelper.AddChildElement(xmlNode, LicenseStatus.Product);
                    xmlHelper.AddAttribute(newChild, LicenseStatus.Name, keyValuePair.Value);
                    xmlHelper.AddAttribute(newChild, LicenseStatus.ProductId, keyValuePair.Key);
                }
            }
            return xmlDocument;
        }

        /// <summary>
        /// Reads version triples back from an XML file; the for(;;) runs once and each break exits
        /// early, returning the list built so far.
        /// </summary>
        internal List<LicenseInfo> LoadProductsFromFile(string path)
        {
            List<LicenseInfo> list = new List<LicenseInfo>();
            for (; ; )
            {
                // A null or empty path returns an empty list without touching the file system.
                if (path == null)
                {
                    break;
                }
                if (path.Length == 0)
                {
                    break;
                }
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver set, the load does not fetch DTDs or other external resources
                // referenced by the file.
                xmlDocument.XmlResolver = null;
                // Load errors, such as a missing file or malformed XML, are not caught here and
                // reach the caller.
                xmlDocument.Load(path);
                XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode(LicenceCatalog.InstProducts);
                // A missing products container gives an empty list rather than an error.
                if (xmlNode == null)
                {
                    break;
                }
                XmlNodeList xmlNodeList = xmlNode.SelectNodes(LicenceCatalog.InstProd);
                if (xmlNodeList == null)
                {
                    break;
                }
                for (int i = 0; i < xmlNodeList.Count; i++)
                {
                    // Each entry is parsed on its own: for three entries where the second has a
                    // missing or non-numeric ID, MV or SV attribute, the catch skips that entry
                    // and two items are returned.
                    try
                    {
                        list.Add(new LicenseInfo
                        {
                            level = int.Parse(xmlNodeList[i].Attributes[LicenceData.Attributes.Keys.ID].Value),
                            rank = int.Parse(xmlNodeList[i].Attributes[LicenceData.Attributes.Keys.MV].Value),
                            tier = int.Parse(xmlNodeList[i].Attributes[LicenceData.Attributes.Keys.SV].Value)
                        });
                    }
                    catch
                    {
                    }
                }
                break;
            }
            return list;
        }

        /// <summary>
        /// Queries the catalog directly each time and does not touch the cached installedProducts
        /// list.
        /// </summary>
        internal List<LicenseInfo> GetProductLicenses()
        {
            return ((ICatalog)catalog).GetItems(false, false);
        }

        /// <summary>
        /// Chooses among three resource format strings: first below 21 uses one that takes both
        /// values; otherwise second equal to 0 uses one that takes only first, else one that takes
        /// both.
        /// </summary>
        internal static string FormatDuration(int first, int second)
        {
            string text;
            // For example (5, 3) takes this branch, (30, 0) the single-value branch and (30, 15)
            // the last branch.
            if (first < 21)
            {
                text = string.Format(ResourceLookup.GetString(24638), first, second);
            }
            else
            {
                if (second == 0)
                {
                    text = string.Format(ResourceLookup.GetString(24602), first);
                }
                else
                {
                    text = string.Format(ResourceLookup.GetString(24616), first, second);
                }
            }
            return text;
        }

        /// <summary>
        /// Both arguments are cast to string, so a non-string argument throws InvalidCastException,
        /// while a null argument fails TryParse and falls back to the raw format.
        /// </summary>
        internal static string FormatRange(object first, object second)
        {
            string result;
            int num;
            int num2;
            // For example ("30", "0") goes to FormatDuration(30, 0), while ("a", "0") passes the
            // raw values to the same format string as the below-21 branch.
            if (int.TryParse((string)first, out num) && int.TryParse((string)second, out num2))
            {
                result = LicenseDocumentBuilder.FormatDuration(num, num2);
            }
            else
            {
                result = string.Format(ResourceLookup.GetString(24638), first, second);
            }
            return result;
        }
    }
}
