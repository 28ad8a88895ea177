/*
 * Builds XML reports on licenses and installed products, and answers license lookups from license
 * data that this object loads and keeps. LoadProducts fills the bundle and feature lists through a
 * LicenseProcessor. BuildLicenseXml, BuildFeatureDocument, the Append helpers and TryApplyLicense
 * then read those lists, so they find no entries until LoadProducts has run. UpdateInstalledStatus
 * stores a catalog list that BuildInstalledProductsXml writes out later. The other product
 * builders query the catalog each time they are called.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using DateTimeParsing;
using LicenseReporting;
using Licensing;
using Helpers2;
using DependencyBootstrapper;

namespace LicensingXml
{
    /// <summary>
    /// Keeps three lists between calls. LoadProducts clears and refills bundles and features.
    /// UpdateInstalledStatus replaces installedProducts. No other member here assigns them.
    /// </summary>
    internal class LicenseXmlBuilder
    {
        /// <summary>
        /// The dependencies are stored as object and cast back at each use, so a value of the wrong
        /// type fails only when it is first cast.
        /// </summary>
        private object logger;
        private object reportSource;
        private List<LicenseBundle> bundles;
        private List<FeatureEntry> features;
        private List<InstalledProductEntry> installedProducts;
        private object reportBuilder;
        private object catalog;
        private object dateConverter;

        /// <summary>
        /// Holds the IOptions given to the constructor. TryApplyLicense casts it back to read an
        /// hour count.
        /// </summary>
        internal object Counter;

        //constructor
        internal LicenseXmlBuilder(ILogger log, IReportSource source, ProductCatalog productCatalog, IOptions options)
        {
            // Runs before any field is assigned, on every construction.
            InitializeLicensing();

            // Every field is reset here and then overwritten below. Of the values set here, only
            // the three lists and the date converter are kept.
            logger = null;
            reportSource = null;
            bundles = new List<LicenseBundle>();
            features = new List<FeatureEntry>();
            installedProducts = new List<InstalledProductEntry>();
            reportBuilder = null;
            catalog = null;
            dateConverter = new DateTextConverter();
            Counter = null;

            // No argument is checked for null. A null is stored as is and fails only where it is
            // cast and used.
            logger = log;
            reportSource = source;
            // The report builder shares the same logger.
            reportBuilder = new LicenseReportBuilder(log);
            catalog = productCatalog;
            Counter = options;

            return;
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes a caller makes to it show up in every
        /// later build.
        /// </summary>
        internal List<LicenseBundle> GetProducts()
        {
            return bundles;
        }

        /// <summary>
        /// Both lists are cleared first, so each call starts again from the given errors instead of
        /// adding to the earlier result.
        /// </summary>
        internal void LoadProducts(List<ErrorInfo> errors)
        {
            bundles.Clear();
            features.Clear();

            LicenseProcessor processor = new LicenseProcessor((ILogger)logger);
            // The four processor steps share the same feature list and must run in this order.
            // Counts are distributed and date ranges merged into bundles before AddSpecialEntries
            // runs, so the special entries are not yet in the list during those two steps.
            processor.AddPlainEntries(errors, features);
            processor.DistributeCounts(features);
            processor.MergeDateRanges(features, bundles);
            processor.AddSpecialEntries(errors, features);

            return;
        }

        /// <summary>
        /// Builds a new document in which the root element sits inside an outer container rather
        /// than being the document element. Any exception while the Net element is being filled is
        /// caught, and the document comes back with whatever was appended before the exception.
        /// </summary>
        internal XmlDocument BuildLicenseXml()
        {
            XmlDocument document = new XmlDocument();
            // The standalone argument is null, so the declaration has no standalone attribute.
            document.AppendChild(document.CreateXmlDeclaration((string)AppInfo.Version, (string)AppInfo.OiI6zqiDus(), null));

            XmlNode container = document.CreateElement(ResourceStrings.O4XpMVEqj3(1688));
            document.AppendChild(container);

            XmlNode root = document.CreateElement(XmlNames.obEi2yR1WH());
            container.AppendChild(root);

            XmlAttribute nameAttribute = document.CreateAttribute(XmlNames.Name);
            nameAttribute.Value = XmlNames.FctGetLic;
            root.Attributes.Append(nameAttribute);

            LicenseReportBuilder report = (LicenseReportBuilder)reportBuilder;

            try
            {
                XmlNode netNode = document.CreateElement(XmlNames.Net);
                root.AppendChild(netNode);

                for (int i = 0; i < bundles.Count; i++)
                {
                    LicenseBundle bundle = bundles[i];
                    // A bundle is skipped unless xF0duhCL8A is above zero and it has at least one
                    // entry. For example, a bundle with xF0duhCL8A = 3 and two entries produces
                    // one element built from entry [0], and a bundle with xF0duhCL8A = 0 produces
                    // none.
                    bool hasFeatures = bundle.xF0duhCL8A > 0 && bundle.a2pdl322MV.Count > 0;
                    if (!hasFeatures)
                    {
                        continue;
                    }

                    FeatureEntry feature = bundle.a2pdl322MV[0];

                    XmlNode productNode = netNode.OwnerDocument.CreateElement(XmlNames.L);
                    netNode.AppendChild(productNode);

                    // The product element takes its name and xF0duhCL8A from the bundle, and every
                    // other value from the bundle's first entry.
                    report.JPRmIlcRfh(productNode, XmlNames.Name, bundle.m_Name);
                    report.JPRmIlcRfh(productNode, XmlNames.MV, feature.EIJgQoV9Sp.ToString());
                    report.JPRmIlcRfh(productNode, XmlNames.SV, feature.p5sgbtStjB.ToString());
                    report.JPRmIlcRfh(productNode, XmlNames.ID, feature.tEMg4LyaIx.ToString());
                    report.JPRmIlcRfh(productNode, XmlNames.User, bundle.xF0duhCL8A.ToString());
                    // The three B-prefixed attributes all receive the same resource string.
                    report.JPRmIlcRfh(productNode, XmlNames.BID, ResourceStrings.O4XpMVEqj3(1640));
                    report.JPRmIlcRfh(productNode, XmlNames.BMV, ResourceStrings.O4XpMVEqj3(1640));
                    report.JPRmIlcRfh(productNode, XmlNames.BSV, ResourceStrings.O4XpMVEqj3(1640));
                    // The cast throws if yuLgNwVNJX is not a string. The outer catch then stops
                    // this bundle and all bundles after it.
                    report.JPRmIlcRfh(productNode, XmlNames.Date, (string)feature.yuLgNwVNJX);
                    report.JPRmIlcRfh(productNode, XmlNames.Days, feature.s9Rg3PjYrF.ToString());

                    // Adds one nested element for each item in kvHd3i2Sc1. Each one repeats the
                    // first entry's values and does not read the item itself.
                    for (int j = 0; j < feature.kvHd3i2Sc1.Count; j++)
                    {
                        XmlNode subNode = productNode.OwnerDocument.CreateElement(XmlNames.L);
                        productNode.AppendChild(subNode);

                        report.JPRmIlcRfh(subNode, XmlNames.MV, feature.EIJgQoV9Sp.ToString());
                        report.JPRmIlcRfh(subNode, XmlNames.SV, feature.p5sgbtStjB.ToString());
                        report.JPRmIlcRfh(subNode, XmlNames.ID, feature.tEMg4LyaIx.ToString());
                        report.JPRmIlcRfh(subNode, XmlNames.BID, ResourceStrings.O4XpMVEqj3(1640));
                        report.JPRmIlcRfh(subNode, XmlNames.BMV, ResourceStrings.O4XpMVEqj3(1640));
                        report.JPRmIlcRfh(subNode, XmlNames.BSV, ResourceStrings.O4XpMVEqj3(1640));
                    }
                }
            }
            catch
            {
            }

            return document;
        }

        /// <summary>
        /// If lQ36uoqDkC throws, the result is null. A later exception returns the partly built
        /// document.
        /// </summary>
        internal XmlDocument BuildFeatureDocument()
        {
            XmlDocument document = null;
            try
            {
                AppInfo info = new AppInfo((ILogger)logger);

                document = info.lQ36uoqDkC(XmlNames.FctGetProdLic);

                // If this node is missing, AppendChild throws on null. The catch then returns the
                // document without either section.
                XmlNode root = document.DocumentElement.SelectSingleNode(XmlNames.obEi2yR1WH());
                XmlNode productsNode = document.CreateElement(XmlNames.PPCL);
                root.AppendChild(productsNode);
                // The first section is built from bundles and the second from features.
                AppendProductElement(productsNode);

                XmlNode licensesNode = document.CreateElement(XmlNames.PPL);
                root.AppendChild(licensesNode);
                for (int i = 0; i < features.Count; i++)
                {
                    // An exception here stops the loop, so later entries are left out.
                    AppendLicenseElement(licensesNode, features[i]);
                }
            }
            catch
            {
            }

            return document;
        }

        /// <summary>
        /// Writes one license element for each feature of every bundle, in bundle order. Unlike
        /// AppendProductElement, it adds no element for the bundle itself.
        /// </summary>
        internal void AppendProductNodes(XmlNode parent)
        {
            AppInfo info = new AppInfo((ILogger)logger);

            for (int i = 0; i < bundles.Count; i++)
            {
                LicenseBundle bundle = bundles[i];
                int j = 0;
                while (j < bundle.a2pdl322MV.Count)
                {
                    FeatureEntry feature = bundle.a2pdl322MV[j];
                    AppendLicenseElement(parent, feature);
                    j++;
                }
            }
        }

        /// <summary>
        /// Adds one element for each bundle, with its features nested inside it. Bundles with no
        /// features still get an element.
        /// </summary>
        internal void AppendProductElement(XmlNode parent)
        {
            AppInfo info = new AppInfo((ILogger)logger);

            for (int i = 0; i < bundles.Count; i++)
            {
                LicenseBundle bundle = bundles[i];

                XmlNode productNode = parent.OwnerDocument.CreateElement(XmlNames.PPC);
                parent.AppendChild(productNode);

                // The bundle's xF0duhCL8A goes into EffUsers here, while BuildLicenseXml writes
                // the same value as User.
                info.DU86Wydeyi(productNode, XmlNames.EffUsers, bundle.xF0duhCL8A.ToString());
                info.DU86Wydeyi(productNode, XmlNames.User, bundle.IMMgFD5wLY.ToString());
                info.DU86Wydeyi(productNode, XmlNames.Name, bundle.m_Name);
                info.DU86Wydeyi(productNode, XmlNames.ID, bundle.tEMg4LyaIx.ToString());
                info.DU86Wydeyi(productNode, XmlNames.MV, bundle.EIJgQoV9Sp.ToString());
                info.DU86Wydeyi(productNode, XmlNames.SV, bundle.p5sgbtStjB.ToString());
                info.DU86Wydeyi(productNode, XmlNames.TypeID, bundle.sY5gt3xTN5.ToString());
                info.DU86Wydeyi(productNode, XmlNames.Days, bundle.s9Rg3PjYrF.ToString());
                info.DU86Wydeyi(productNode, XmlNames.DaysRem, bundle.e27gHiT5wq.ToString());
                info.DU86Wydeyi(productNode, XmlNames.FPS, bundle.FPS);
                // The start and end dates are formatted by the one shared DateTextConverter, so
                // both dates use the same format.
                info.DU86Wydeyi(productNode, XmlNames.lnjAJxRaAc(), ((DateTextConverter)dateConverter).FormatDate(GetStartDate(bundle)));
                info.DU86Wydeyi(productNode, XmlNames.H38AKsKnNu(), ((DateTextConverter)dateConverter).FormatDate(GetEndDate(bundle)));

                int j = 0;
                while (j < bundle.a2pdl322MV.Count)
                {
                    FeatureEntry feature = bundle.a2pdl322MV[j];
                    AppendFeatureElement(productNode, feature);
                    j++;
                }
            }

            return;
        }

        /// <summary>
        /// Wrapper sections for NJndE4ld2u and YDsdhZI4xI are created only when the list has items,
        /// so an empty list leaves no empty wrapper.
        /// </summary>
        internal void AppendFeatureElement(XmlNode parent, FeatureEntry feature)
        {
            AppInfo info = new AppInfo((ILogger)logger);

            XmlNode featureNode = parent.OwnerDocument.CreateElement(XmlNames.PPRef);
            info.DU86Wydeyi(featureNode, XmlNames.LN, GetLicenseString(feature));
            parent.AppendChild(featureNode);

            if (feature.NJndE4ld2u.Count > 0)
            {
                XmlNode basicsNode = parent.OwnerDocument.CreateElement(XmlNames.PPBscs);
                featureNode.AppendChild(basicsNode);

                for (int k = 0; k < feature.NJndE4ld2u.Count; k++)
                {
                    XmlNode referenceNode = basicsNode.OwnerDocument.CreateElement(XmlNames.PPRef);
                    // The items of NJndE4ld2u go through GetLicenseString, so each one must cast
                    // to InstalledProductEntry.
                    info.DU86Wydeyi(referenceNode, XmlNames.LN, GetLicenseString(feature.NJndE4ld2u[k]));
                    basicsNode.AppendChild(referenceNode);
                }
            }

            if (feature.YDsdhZI4xI.Count > 0)
            {
                XmlNode updatesNode = parent.OwnerDocument.CreateElement(XmlNames.PPUpds);
                featureNode.AppendChild(updatesNode);

                for (int k = 0; k < feature.YDsdhZI4xI.Count; k++)
                {
                    XmlNode referenceNode = updatesNode.OwnerDocument.CreateElement(XmlNames.PPRef);
                    // The items of YDsdhZI4xI call wGCgDj02yo directly, with no cast.
                    info.DU86Wydeyi(referenceNode, XmlNames.LN, feature.YDsdhZI4xI[k].wGCgDj02yo());
                    updatesNode.AppendChild(referenceNode);
                }
            }

            return;
        }

        /// <summary>
        /// Writes one element holding the feature's user counts. Under it goes a child filled from
        /// the feature's ErrorInfo, and under that child goes one further child for each entry in
        /// the ErrorInfo's vsR52MlfCD list.
        /// </summary>
        internal void AppendLicenseElement(XmlNode parent, FeatureEntry feature)
        {
            AppInfo info = new AppInfo((ILogger)logger);

            XmlNode licenseNode = parent.OwnerDocument.CreateElement(XmlNames.PP);
            parent.AppendChild(licenseNode);
            info.DU86Wydeyi(licenseNode, XmlNames.User, feature.IMMgFD5wLY.ToString());
            info.DU86Wydeyi(licenseNode, XmlNames.EffUsers, feature.KbMdBRNIxU.ToString());

            XmlNode productNode = licenseNode.OwnerDocument.CreateElement(XmlNames.L);
            licenseNode.AppendChild(productNode);

            // The cast throws if FSfd9xYojr is not an ErrorInfo.
            ErrorInfo entry = (ErrorInfo)feature.FSfd9xYojr;
            ((LicenseReportBuilder)reportBuilder).Y6TmVrEynJ(productNode, entry, (IReportSource)reportSource, (ProductCatalog)catalog);

            for (int i = 0; i < entry.vsR52MlfCD.Count; i++)
            {
                XmlNode childNode = productNode.OwnerDocument.CreateElement(XmlNames.L);
                productNode.AppendChild(childNode);
                ((LicenseReportBuilder)reportBuilder).Y6TmVrEynJ(childNode, entry.vsR52MlfCD[i], (IReportSource)reportSource, (ProductCatalog)catalog);
            }

            return;
        }

        /// <summary>
        /// Returns false and leaves state unchanged when nothing matches or when the matching
        /// bundle has expired. Only on success are the result fields written into state.
        /// </summary>
        internal bool TryApplyLicense(ref LicenseState state)
        {
            // The probe carries only the requested ID and the two version values taken from state.
            FeatureEntry searched = new FeatureEntry();
            searched.tEMg4LyaIx = state.Nyb1FSnG1g;
            searched.EIJgQoV9Sp = state.DxZ1N5sU1w;
            searched.p5sgbtStjB = state.nH513omOd1;

            LicenseBundle owner = null;
            FeatureEntry match = null;

            // Bundles whose kind is DateRuleKind.Net are never searched. Both loops stop at the
            // first match, so the earliest matching entry in list order wins.
            for (int i = 0; i < bundles.Count && match == null; i++)
            {
                LicenseBundle bundle = bundles[i];
                if (bundle.sY5gt3xTN5 != DateRuleKind.Net)
                {
                    for (int j = 0; j < bundle.a2pdl322MV.Count && match == null; j++)
                    {
                        if (bundle.a2pdl322MV[j].pRydsUF8qy(searched, false))
                        {
                            match = bundle.a2pdl322MV[j];
                        }
                    }

                    // Set only for the bundle in which the match was found, so owner is never null
                    // whenever match is not null.
                    if (match != null)
                    {
                        owner = bundle;
                    }
                }
            }

            // A bundle whose d10gu2d6cF is DateTime.MinValue never expires. Otherwise it counts as
            // expired once d10gu2d6cF plus the configured hours is earlier than local now. For
            // example, 10:00 plus 24 hours is 10:00 the next day, so a check at 11:00 that day
            // rejects it.
            if (match != null && owner.d10gu2d6cF != DateTime.MinValue)
            {
                int hours = ((IOptions)Counter).Bpyxx8Njfy();
                if (owner.d10gu2d6cF.AddHours((double)hours) < DateTime.Now)
                {
                    match = null;
                }
            }

            if (match != null)
            {
                state.E2V1bDlM16 = match.m_Name;
                state.dhI1kb3oKk = match.tEMg4LyaIx;
                state.cvZ1vC3g0M = match.EIJgQoV9Sp;
                state.BB91eTN0ad = match.p5sgbtStjB;

                // The name is filled only when it is exactly the empty string (null does not
                // count) and the matched ID equals the requested ID.
                if (state.m_Name == "" && state.dhI1kb3oKk == state.Nyb1FSnG1g)
                {
                    state.m_Name = state.E2V1bDlM16;
                }

                state.spV1El4Reu = owner.xF0duhCL8A;
                state.F311hXsdsh = match.pmBdNV44tI;

                // The key comes from KeyProvider when the owner's kind equals
                // DateRuleKind.M2kTHl9E37(), and from the bundle's FPS otherwise.
                if (owner.sY5gt3xTN5 == DateRuleKind.M2kTHl9E37())
                {
                    state.eky1Mcux7T = KeyProvider.VAuI9gFyad();
                }
                else
                {
                    state.eky1Mcux7T = owner.FPS;
                }

                state.dyc1HBH4Pw = owner.d10gu2d6cF;
            }

            return match != null;
        }

        /// <summary>
        /// Replaces the stored list with a fresh one from the catalog and sets g0pgBvSNvH on every
        /// product that matches a qualifying error.
        /// </summary>
        internal void UpdateInstalledStatus(List<ErrorInfo> errors)
        {
            installedProducts = ((ProductCatalog)catalog).RofTz9V7cc(false, false);

            for (int i = 0; i < installedProducts.Count; i++)
            {
                int id = installedProducts[i].tEMg4LyaIx;
                int mainVersion = installedProducts[i].EIJgQoV9Sp;
                int subVersion = installedProducts[i].p5sgbtStjB;

                for (int j = 0; j < errors.Count; j++)
                {
                    ErrorInfo error = errors[j];
                    // An error qualifies only when mCH5s7HNtj is zero and its kind is not Net.
                    if (error.mCH5s7HNtj == 0 && error.sY5gt3xTN5 != DateRuleKind.Net)
                    {
                        // The loop does not stop at a hit, so the last qualifying match wins. For
                        // example, if errors of kinds X and then Y both match, the product gets Y.
                        // Products with no match keep the value the catalog gave them.
                        if (error.nYjxplI8kb(id, mainVersion, subVersion))
                        {
                            installedProducts[i].g0pgBvSNvH = error.sY5gt3xTN5.ToString();
                        }
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Writes the list stored by UpdateInstalledStatus. Before that method has run, the list is
        /// the empty one from the constructor, and root gets no children.
        /// </summary>
        internal XmlDocument BuildInstalledProductsXml()
        {
            AppInfo info = new AppInfo((ILogger)logger);

            XmlDocument document = info.lQ36uoqDkC(XmlNames.FctInstProd);

            XmlNode root = document.DocumentElement.SelectSingleNode(XmlNames.obEi2yR1WH());

            for (int i = 0; i < installedProducts.Count; i++)
            {
                XmlNode productNode = info.NUh6nh7jmH(root, AppConfig.InstProducts);

                info.DU86Wydeyi(productNode, XmlNames.Name, installedProducts[i].m_Name);
                // The numbers use invariant formatting, so the digits do not change with the
                // current culture.
                info.DU86Wydeyi(productNode, XmlNames.ID, installedProducts[i].tEMg4LyaIx.ToString(NumberFormatInfo.InvariantInfo));
                info.DU86Wydeyi(productNode, XmlNames.MV, installedProducts[i].EIJgQoV9Sp.ToString(NumberFormatInfo.InvariantInfo));
                info.DU86Wydeyi(productNode, XmlNames.SV, installedProducts[i].p5sgbtStjB.ToString(NumberFormatInfo.InvariantInfo));
                info.DU86Wydeyi(productNode, XmlNames.SP, installedProducts[i].yokgXfvALh.ToString(NumberFormatInfo.InvariantInfo));
                info.DU86Wydeyi(productNode, XmlNames.RV, installedProducts[i].vc2gR7Z6mL.ToString(NumberFormatInfo.InvariantInfo));
                // The cast throws if g0pgBvSNvH is not a string or null.
                info.DU86Wydeyi(productNode, XmlNames.Licensed, (string)installedProducts[i].g0pgBvSNvH);
            }

            return document;
        }

        /// <summary>
        /// Reads the catalog when called, with both flags true, instead of using the stored
        /// installedProducts list. Each node here is added under the InstProd name, while
        /// BuildInstalledProductsXml uses InstProducts.
        /// </summary>
        internal XmlDocument BuildProductStatusXml()
        {
            AppInfo info = new AppInfo((ILogger)logger);

            XmlDocument document = info.lQ36uoqDkC(XmlNames.FctInstProdAndSP);

            XmlNode root = document.DocumentElement.SelectSingleNode(XmlNames.obEi2yR1WH());

            List<InstalledProductEntry> products = ((ProductCatalog)catalog).RofTz9V7cc(true, true);

            for (int i = 0; i < products.Count; i++)
            {
                XmlNode productNode = info.NUh6nh7jmH(root, AppConfig.InstProd);

                info.DU86Wydeyi(productNode, XmlNames.Name, products[i].m_Name);
                info.DU86Wydeyi(productNode, XmlNames.ID, products[i].tEMg4LyaIx.ToString(NumberFormatInfo.InvariantInfo));
                info.DU86Wydeyi(productNode, XmlNames.MV, products[i].EIJgQoV9Sp.ToString(NumberFormatInfo.InvariantInfo));
                info.DU86Wydeyi(productNode, XmlNames.SV, products[i].p5sgbtStjB.ToString(NumberFormatInfo.InvariantInfo));
                info.DU86Wydeyi(productNode, XmlNames.SP, products[i].yokgXfvALh.ToString(NumberFormatInfo.InvariantInfo));
                info.DU86Wydeyi(productNode, XmlNames.RV, products[i].vc2gR7Z6mL.ToString(NumberFormatInfo.InvariantInfo));
                info.DU86Wydeyi(productNode, XmlNames.Licensed, (string)products[i].g0pgBvSNvH);
            }

            return document;
        }

        /// <summary>
        /// Same layout as BuildProductStatusXml. The list comes from sr2xrZQeN9 and the document
        /// from FctInstProdAndSP32.
        /// </summary>
        internal XmlDocument BuildProductLicenseXml()
        {
            AppInfo info = new AppInfo((ILogger)logger);

            XmlDocument document = info.lQ36uoqDkC(XmlNames.FctInstProdAndSP32);

            XmlNode root = document.DocumentElement.SelectSingleNode(XmlNames.obEi2yR1WH());

            List<InstalledProductEntry> products = ((ProductCatalog)catalog).sr2xrZQeN9(true, true);

            for (int i = 0; i < products.Count; i++)
            {
                XmlNode productNode = info.NUh6nh7jmH(root, AppConfig.InstProd);

                info.DU86Wydeyi(productNode, XmlNames.Name, products[i].m_Name);
                info.DU86Wydeyi(productNode, XmlNames.ID, products[i].tEMg4LyaIx.ToString(NumberFormatInfo.InvariantInfo));
                info.DU86Wydeyi(productNode, XmlNames.MV, products[i].EIJgQoV9Sp.ToString(NumberFormatInfo.InvariantInfo));
                info.DU86Wydeyi(productNode, XmlNames.SV, products[i].p5sgbtStjB.ToString(NumberFormatInfo.InvariantInfo));
                info.DU86Wydeyi(productNode, XmlNames.SP, products[i].yokgXfvALh.ToString(NumberFormatInfo.InvariantInfo));
                info.DU86Wydeyi(productNode, XmlNames.RV, products[i].vc2gR7Z6mL.ToString(NumberFormatInfo.InvariantInfo));
                info.DU86Wydeyi(productNode, XmlNames.Licensed, (string)products[i].g0pgBvSNvH);
            }

            return document;
        }

        /// <summary>
        /// Same layout again. The list comes from mXJxkh85x2 and the document from
        /// FctInstProdAndSP64.
        /// </summary>
        internal XmlDocument BuildProductSupportXml()
        {
            AppInfo info = new AppInfo((ILogger)logger);

            XmlDocument document = info.lQ36uoqDkC(XmlNames.FctInstProdAndSP64);

            XmlNode root = document.DocumentElement.SelectSingleNode(XmlNames.obEi2yR1WH());

            List<InstalledProductEntry> products = ((ProductCatalog)catalog).mXJxkh85x2(true, true);

            for (int i = 0; i < products.Count; i++)
            {
                XmlNode productNode = info.NUh6nh7jmH(root, AppConfig.InstProd);

                info.DU86Wydeyi(productNode, XmlNames.Name, products[i].m_Name);
                info.DU86Wydeyi(productNode, XmlNames.ID, products[i].tEMg4LyaIx.ToString(NumberFormatInfo.InvariantInfo));
                info.DU86Wydeyi(productNode, XmlNames.MV, products[i].EIJgQoV9Sp.ToString(NumberFormatInfo.InvariantInfo));
                info.DU86Wydeyi(productNode, XmlNames.SV, products[i].p5sgbtStjB.ToString(NumberFormatInfo.InvariantInfo));
                info.DU86Wydeyi(productNode, XmlNames.SP, products[i].yokgXfvALh.ToString(NumberFormatInfo.InvariantInfo));
                info.DU86Wydeyi(productNode, XmlNames.RV, products[i].vc2gR7Z6mL.ToString(NumberFormatInfo.InvariantInfo));
                info.DU86Wydeyi(productNode, XmlNames.Licensed, (string)products[i].g0pgBvSNvH);
            }

            return document;
        }

        /// <summary>
        /// Adds one node for each pair in a new AttributeSet, with the key written as ID and the
        /// value as Name. The order follows Dictionary enumeration, which is not sorted.
        /// </summary>
        internal XmlDocument BuildAttributesXml()
        {
            AppInfo info = new AppInfo((ILogger)logger);

            XmlDocument document = info.lQ36uoqDkC(XmlNames.FctWellKnownProducts);
            XmlNode root = document.DocumentElement.SelectSingleNode(XmlNames.obEi2yR1WH());

            AttributeSet attributes = new AttributeSet();
            using (Dictionary<string, string>.Enumerator enumerator = attributes.RjxSRtAYwE.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<string, string> pair = enumerator.Current;
                    XmlNode productNode = info.NUh6nh7jmH(root, XmlNames.Product);
                    info.DU86Wydeyi(productNode, XmlNames.Name, pair.Value);
                    info.DU86Wydeyi(productNode, XmlNames.ID, pair.Key);
                }
            }
            return document;
        }

        #region information about available products

        /// <summary>
        /// The do/while(false) acts as a block that can be left early. Each break returns the list
        /// as it stands: empty for a missing path or missing nodes.
        /// </summary>
        internal List<InstalledProductEntry> ParseInstalledProducts(string path)
        {
            List<InstalledProductEntry> products = new List<InstalledProductEntry>();

            do
            {
                if (path == null || path.Length == 0)
                {
                    break;
                }

                XmlDocument document = new XmlDocument();
                // With no resolver, Load does not fetch external resources such as DTDs.
                document.XmlResolver = null;
                // Load is not inside a try, so a missing file or malformed XML throws to the
                // caller.
                document.Load(path);

                XmlNode productsNode = document.DocumentElement.SelectSingleNode(AppConfig.InstProducts);
                if (productsNode == null)
                {
                    break;
                }

                XmlNodeList productNodes = productsNode.SelectNodes(AppConfig.InstProd);
                if (productNodes == null)
                {
                    break;
                }

                for (int i = 0; i < productNodes.Count; i++)
                {
                    // Each node is parsed on its own. A node with a missing ID, MV or SV
                    // attribute, or a value that is not an integer, is skipped. For example, three
                    // nodes with MV="x" on the second give two products.
                    try
                    {
                        InstalledProductEntry product = new InstalledProductEntry();
                        product.tEMg4LyaIx = int.Parse(productNodes[i].Attributes[AttributeNameSet.pFYJXvVrSguqiqKUp4D.ID].Value);
                        product.EIJgQoV9Sp = int.Parse(productNodes[i].Attributes[AttributeNameSet.pFYJXvVrSguqiqKUp4D.MV].Value);
                        product.p5sgbtStjB = int.Parse(productNodes[i].Attributes[AttributeNameSet.pFYJXvVrSguqiqKUp4D.SV].Value);
                        products.Add(product);
                    }
                    catch
                    {
                    }
                }
            }
            while (false);

            return products;
        }

        /// <summary>
        /// Queries the catalog each time and does not update the stored installedProducts list.
        /// </summary>
        internal List<InstalledProductEntry> GetInstalledProducts()
        {
            return ((ProductCatalog)catalog).RofTz9V7cc(false, false);
        }

        #endregion

        #region string utils

        /// <summary>
        /// Picks one of three format strings. For example, (21, 0) uses the single-argument format,
        /// (21, 3) the second one, and (20, 0) the third.
        /// </summary>
        internal static string FormatCounterText(int major, int minor)
        {
            string text = "";
            if (major >= 21)
            {
                if (minor == 0)
                {
                    text = string.Format(ResourceStrings.O4XpMVEqj3(24086), major);
                }
                else
                {
                    text = string.Format(ResourceStrings.O4XpMVEqj3(24100), major, minor);
                }
            }
            else
            {
                text = string.Format(ResourceStrings.O4XpMVEqj3(24122), major, minor);
            }
            return text;
        }

        internal static string NormalizeValue(object first, object second)
        {
            int major = 0;
            int minor = 0;
            string text = "";
            // The && short-circuits, so second is not parsed when first fails. A null string fails
            // to parse, but a non-string argument makes the cast throw.
            bool parsed = int.TryParse((string)first, out major) && int.TryParse((string)second, out minor);
            if (parsed)
            {
                text = FormatCounterText(major, minor);
            }
            else
            {
                // When either value does not parse, the raw objects are formatted with the same
                // format string used below 21.
                text = string.Format(ResourceStrings.O4XpMVEqj3(24122), first, second);
            }
            return text;
        }

        internal static string GetLicenseString(object item)
        {
            // The argument must be an InstalledProductEntry or derive from it, or the cast throws
            // InvalidCastException. The same holds for the two date getters below.
            return ((InstalledProductEntry)item).wGCgDj02yo();
        }

        internal static DateTime GetStartDate(object item)
        {
            return ((InstalledProductEntry)item).PSmg6QLyZs();
        }

        internal static DateTime GetEndDate(object item)
        {
            return ((InstalledProductEntry)item).IY9gGO6NDX();
        }

        #endregion

        #region service methods

        /// <summary>
        /// Called from the constructor, so it runs once for every instance created.
        /// </summary>
        internal static void InitializeLicensing()
        {
            Bootstrapper.nCjA5I4zDy4rK();
        }

        #endregion
    }
}
