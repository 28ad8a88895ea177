/*
 * Turns licensing-service responses into display rows grouped for a license table. LoadLicenses
 * asks the service for product licenses and reads each product into AllProducts and into a Regular
 * or Expired row. It then reads candidate licenses, ties them to those products by identifier, and
 * files them as Linked, Works and Workarounds rows. RefreshInstalled then asks for installed
 * products, matches them against the local license state and appends network rows to Works.
 * Products must be loaded before candidates, since FindProduct and LinkDependencies search
 * AllProducts. Groups are sorted at the end of LoadLicenses, so rows that RefreshInstalled adds
 * later sit after the sorted ones.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using Notifications;
using ProductTree;
using Matching;
using App.Components;
using DateTimeFormatting;
using LicenceXml;
using LicensingCore;
using ResourceStrings;
using Localization3;
using Licensing;
using LicenseTree;
using Labels2;
using LicenseResources;
using Launcher;
using LicenseEvaluation;
using static LicensingCore.LicenseSettings;
using Properties = miroTor.Properties;

namespace Licensing4
{
    /// <summary>
    /// Keeps the loaded products, candidates and row groups between calls, so loading, refreshing
    /// and the view all work on the same lists.
    /// </summary>
    internal class LicenseCatalog
    {
        /// <summary>
        /// Handed to every LicenceXmlBuilder the catalog creates for its service requests.
        /// </summary>
        private INotificationSink notificationSink;
        /// <summary>
        /// Every product read by LoadLicenses, in response order; FindProduct searches it by Note,
        /// so it must be filled before candidate references are resolved.
        /// </summary>
        internal List<ProductNode> AllProducts;
        /// <summary>
        /// Candidate licenses from the cache section of the last response, in document order; their
        /// positions here drive the pairwise comparison in LoadLicenses.
        /// </summary>
        internal List<CandidateItem> Licenses;
        /// <summary>
        /// Selects which list of Groups GetActiveGroup returns; it starts at Works.
        /// </summary>
        internal GroupIndex ActiveGroup;
        /// <summary>
        /// Set by RefreshInstalled, and true only when the local license-state XML comes back null.
        /// </summary>
        internal bool IsOffline;
        /// <summary>
        /// One row list per GroupIndex value, addressed as Groups[(int)index].
        /// </summary>
        internal List<List<ComponentNode>> Groups;
        /// <summary>
        /// Shared parser for the dates read from responses and for the expiry date text in
        /// SetExpiration.
        /// </summary>
        internal DateTimeParser dateParser;

        internal LicenseCatalog(INotificationSink sink)
        {
            notificationSink = null;
            dateParser = new DateTimeParser();
            notificationSink = sink;
            AllProducts = new List<ProductNode>();
            Licenses = new List<CandidateItem>();
            ActiveGroup = GroupIndex.Works;
            IsOffline = false;
            Groups = new List<List<ComponentNode>>(5);
            // Adds one empty list per GroupIndex value below Maximum, so every index from Works to
            // Damaged is valid before anything is loaded.
            for (int i = 0; i < (int)GroupIndex.Maximum; i++)
                Groups.Add(new List<ComponentNode>());
        }

        /// <summary>
        /// Builds a label from two numbers, with a string-table pattern chosen by the major value.
        /// Below 21, both numbers go into pattern 37548. From 21 up, pattern 37512 takes the major
        /// alone when minor is 0, and 37526 takes both otherwise. For example, (20, 3) uses 37548,
        /// (22, 0) uses 37512 and (22, 1) uses 37526.
        /// </summary>
        internal static string FormatDuration(int major, int minor)
        {
            string result = "";
            if (major < 21)
                result = string.Format(StringTable.GetString(37548), major, minor);
            else
            {
                if (minor == 0)
                    result = string.Format(StringTable.GetString(37512), major);
                else
                    result = string.Format(StringTable.GetString(37526), major, minor);
            }
            return result;
        }

        /// <summary>
        /// Text form of FormatDuration. When both strings parse as integers the numeric rules
        /// apply, so "22" and "0" give the same result as (22, 0). When either fails, the raw
        /// strings go unchanged into pattern 37548.
        /// </summary>
        internal static string FormatDurationText(string major, string minor)
        {
            int majorValue = 0;
            int minorValue = 0;
            string result = "";
            if (int.TryParse(major, out majorValue) && int.TryParse(minor, out minorValue))
                result = FormatDuration(majorValue, minorValue);
            else
                result = string.Format(StringTable.GetString(37548), major, minor);
            return result;
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes to it change the group itself.
        /// </summary>
        internal List<ComponentNode> GetActiveGroup()
        {
            return Groups[(int)ActiveGroup];
        }

        /// <summary>
        /// Clears candidates and rows before loading again, because LoadLicenses and
        /// RefreshInstalled only append. The order matters: RefreshInstalled works on the Works
        /// rows that LoadLicenses has just filled.
        /// </summary>
        internal void Reload()
        {
            Licenses.Clear();
            for (int i = 0; i < (int)GroupIndex.Maximum; i++)
                Groups[i].Clear();
            LoadLicenses();
            RefreshInstalled();
        }

        internal void LoadLicenses()
        {
            // Request for product licenses; the response's DocumentElement must contain the node
            // at ResponseNodePath, which both sections below read from.
            LicenceXmlBuilder xmlLicense = new LicenceXmlBuilder(notificationSink);
            XmlDocument intDoc = xmlLicense.CreateLicenceRequest(FctGetProdLic);
            XmlDocument reqDoc = Startup2.GetSoapClient().Call(intDoc);
            XmlNode node = reqDoc.DocumentElement.SelectSingleNode(ResponseNodePath());
            var instNameDict = new StringMap();
            // Runs once, as a block that the breaks leave early. A missing local section or
            // product list skips product reading but still lets the candidate section below run.
            while (true)
            {
                XmlNode xmlEff = node.SelectSingleNode(ProductPathLocal);
                if (xmlEff == null)
                {
                    break;
                }

                XmlNodeList xmlEUs = xmlEff.SelectNodes(ProductPath);
                if (xmlEUs == null)
                {
                    break;
                }

                for (int i = 0; i < xmlEUs.Count; i++)
                {
                    XmlNode xmlLI = xmlEUs[i].SelectSingleNode(LicenseLevel);
                    ProductNode instLic = new ProductNode();
                    instLic.Dependents = new List<ProductNode>();
                    instLic.Dependencies = new List<ProductNode>();
                    // ReadNode fills the product from its license-level node. The product goes
                    // into AllProducts before any candidate is read, so the identifier lookups
                    // below can find it.
                    LicenseStatusEvaluator.ReadNode(xmlLI, instLic, dateParser, false); AllProducts.Add(instLic);
                    ComponentNode licInfoView = CreateProductRow(instLic, instNameDict);
                    // Only rows at level Expired go to the Expired group; Damaged rows and every
                    // other level go to Regular.
                    switch (licInfoView.Level)
                    {
                        case ComponentNode.LicenseLevel.Damaged:
                            {
                                Groups[(int)GroupIndex.Regular].Add(licInfoView);
                                break;
                            }
                        case ComponentNode.LicenseLevel.Expired:
                            {
                                Groups[(int)GroupIndex.Expired].Add(licInfoView);
                                break;
                            }
                        default:
                            {
                                Groups[(int)GroupIndex.Regular].Add(licInfoView);
                                break;
                            }
                    }
                }

                break;
            }

            // Same one-pass block pattern for the candidate section; a missing client node or
            // cache list leaves Licenses empty for this load.
            while (true)
            {
                XmlNode xmlWLI = node.SelectSingleNode(ProductPathClient);
                if (xmlWLI == null)
                {
                    break;
                }

                XmlNodeList xmlWLlist = xmlWLI.SelectNodes(ProductPathCache);
                if (xmlWLlist == null)
                {
                    break;
                }

                for (int i = 0; i < xmlWLlist.Count; i++)
                {
                    CandidateItem lic = new CandidateItem();
                    // The candidate is added before its fields are read, so if a parse below
                    // throws, it stays in Licenses partly filled.
                    Licenses.Add(lic);
                    XmlNode xmlWL = xmlWLlist[i];
                    // Missing user-count attributes fall back to string-table value 21840, which
                    // must parse as an integer; Int32.Parse throws a FormatException on any
                    // non-numeric text.
                    string effL = xmlWL.Attributes[EffUsers] != null ? xmlWL.Attributes[EffUsers].Value : StringTable.GetString(21840);
                    lic.Weight = Int32.Parse(effL);
                    string userL = xmlWL.Attributes[User] != null ? xmlWL.Attributes[User].Value : StringTable.GetString(21840);
                    lic.UserCount = Int32.Parse(userL);
                    // A date window is read only when both attributes exist. Otherwise both dates
                    // are DateTime.MinValue, which AppendRows treats as having no date window.
                    if (xmlWL.Attributes[ResourceText20()] != null && xmlWL.Attributes[ResourceText21()] != null)
                    {
                        lic.StartDate = dateParser.ParseDateCultureAware(xmlWL.Attributes[ResourceText20()].Value);
                        lic.EndDate = dateParser.ParseDateCultureAware(xmlWL.Attributes[ResourceText21()].Value);
                    }
                    else
                    {
                        lic.StartDate = DateTime.MinValue;
                        lic.EndDate = DateTime.MinValue;
                    }
                    // ProductId, MajorVersion and SubVersion land in Year, Month and Day; these
                    // three are what the version comparisons below work on.
                    lic.Year = Int32.Parse(xmlWL.Attributes[ProductId].Value);
                    lic.Month = Int32.Parse(xmlWL.Attributes[MajorVersion].Value);
                    lic.Day = Int32.Parse(xmlWL.Attributes[SubVersion].Value);
                    lic.m_Name = xmlWL.Attributes[Name].Value;
                    lic.Kind = Int32.Parse(xmlWL.Attributes[TypeID].Value);
                    lic.FPS = xmlWL.Attributes[FPS].Value;
                    XmlAttribute attr = null;
                    attr = xmlWL.Attributes[Days];
                    // Days and days remaining fall back to string-table value 21834 when the
                    // attribute is absent or empty.
                    lic.DayCount = Int32.Parse(attr != null && attr.Value != null && attr.Value.Length > 0 ? attr.Value : StringTable.GetString(21834));
                    attr = xmlWL.Attributes[DaysRem];
                    lic.Priority = Int32.Parse(attr != null && attr.Value != null && attr.Value.Length > 0 ? attr.Value : StringTable.GetString(21834));
                    while (true)
                    {
                        // One-pass block: a candidate without references keeps an empty Matches
                        // list.
                        XmlNodeList xmlWLrefs = xmlWL.SelectNodes(PPRef);
                        if (xmlWLrefs == null)
                        {
                            break;
                        }

                        if (xmlWLrefs.Count == 0)
                        {
                            break;
                        }

                        for (int j = 0; j < xmlWLrefs.Count; j++)
                        {
                            XmlNode xmlWLref = xmlWLrefs[j];
                            string instIdentifierL = xmlWLref.Attributes[LicenseNumber].Value;
                            // Unresolved identifiers are still added as null. Matches.Count
                            // therefore counts references rather than found products, and readers
                            // of Matches must skip nulls.
                            var refL = FindProduct(instIdentifierL);
                            lic.Matches.Add(refL);
                            // Only found products get LinkDependencies, which fills their
                            // Dependencies and Dependents from this reference node's own child
                            // lists.
                            if (refL != null)
                                LinkDependencies(xmlWLref, refL);
                        }

                        break;
                    }
                }

                break;
            }

            // A candidate is linked when it refers to more than one product, nulls included, or
            // when any found product has dependents or dependencies. For example, two references
            // make it linked even if both are unresolved.
            var linkedRows = Groups[(int)GroupIndex.Linked];
            var linked = new List<CandidateItem>();
            for (int i = 0; i < Licenses.Count; i++)
            {
                var oLic = Licenses[i];
                bool contained = false;
                while (true)
                {
                    if (oLic.Matches.Count > 1)
                    {
                        contained = true;
                        break;
                    }

                    for (int j = 0; j < oLic.Matches.Count && !contained; j++)
                    {
                        var refNode = oLic.Matches[j];
                        if (refNode != null)
                            contained = refNode.Dependents.Count > 0 || refNode.Dependencies.Count > 0;
                    }

                    break;
                }

                if (contained)
                    linked.Add(oLic);
            }

            // Linked candidates stay in Licenses, so the standalone pass below can list them again
            // in Works and Workarounds.
            AppendRows(linked, linkedRows);
            var standalone = new List<CandidateItem>();
            // A candidate is standalone when its Weight is positive and no later candidate of the
            // same non-Net kind supersedes it. Only later entries (j > i) are compared, so of two
            // equal versions the later one is kept and the earlier one dropped.
            for (int i = 0; i < Licenses.Count; i++)
            {
                var curLic = Licenses[i];
                bool contained = curLic.Weight > 0;
                for (int j = i + 1; j < Licenses.Count && contained; j++)
                {
                    var cmp = Licenses[j];
                    // Each break here means this pair does not supersede curLic, and the next j is
                    // tried. Reaching the assignment to false drops curLic and ends the j loop.
                    while (true)
                    {
                        if (i == j)
                        {
                            break;
                        }

                        if (curLic.Kind != cmp.Kind)
                        {
                            break;
                        }

                        if (curLic.Kind == LicenseType.Net
                            || cmp.Kind == LicenseType.Net)
                        {
                            break;
                        }

                        // For the same Year, versions compare as 100*Month+Day. A curLic with
                        // Month 2 and Day 5 gives 205, and a cmp with Month 3 and Day 0 gives 300.
                        // Since 205 is not greater, the break is skipped and curLic is dropped;
                        // with the values swapped, curLic survives this pair.
                        if (curLic.Year == cmp.Year)
                        {
                            int otherCurVer = 100 * curLic.Month + curLic.Day;
                            int otherCmpVer = 100 * cmp.Month + cmp.Day;
                            if (otherCurVer > otherCmpVer)
                                break;
                        }
                        else
                        {
                            // For a different Year, cmp supersedes curLic only through the
                            // children of its first match. A child with curLic's Year and a
                            // version at or above curLic's marks curLic as contained, and the last
                            // such child checked decides. A null or empty Matches, a null first
                            // match or null Children keeps curLic.
                            bool containedInChild = false;
                            while (true)
                            {
                                if (cmp.Matches == null)
                                {
                                    break;
                                }

                                if (cmp.Matches.Count == 0)
                                {
                                    break;
                                }

                                var cmpNode = cmp.Matches[0];
                                if (cmpNode == null)
                                {
                                    break;
                                }

                                if (cmpNode.Children == null)
                                {
                                    break;
                                }

                                for (int k = 0; k < cmpNode.Children.Count && contained; k++)
                                {
                                    var childInstan = cmpNode.Children[k];
                                    if (curLic.Year == childInstan.Year)
                                    {
                                        int otherCurVer = 100 * curLic.Month + curLic.Day;
                                        int otherCmpVer = 100 * childInstan.Month + childInstan.Day;
                                        containedInChild = otherCurVer <= otherCmpVer;
                                    }
                                }

                                break;
                            }

                            if (!containedInChild)
                                break;
                        }

                        // Reached only when cmp supersedes curLic.
                        contained = false;
                        break;
                    }
                }

                if (contained)
                    standalone.Add(curLic);
            }

            // The same standalone candidates get separate row objects in Works and in Workarounds.
            AppendRows(standalone, Groups[(int)GroupIndex.Works]);
            AppendRows(standalone, Groups[(int)GroupIndex.Workarounds]);
            // Sorting happens once here, so rows that RefreshInstalled later adds to Works keep
            // their insertion order after the sorted ones.
            var orgCompLic = new LicenseCatalog.RowComparer();
            for (int i = 0; i < (int)GroupIndex.Maximum; i++)
            {
                Groups[i].Sort(orgCompLic);
            }
        }

        /// <summary>
        /// Creates a list of LicInfoViews
        /// </summary>
        /// <param name="licenses">Is the list of licenses from which the LicInfoViews should be created</param>
        /// <param name="lst">Is the list to which the created LicInfoViews are added</param>
        internal void AppendRows(List<CandidateItem> licenses, List<ComponentNode> lst)
        {
            // Row values come from the candidate. Summary is the free seats, UserCount minus
            // Weight, so 10 users with weight 3 give "7"; Notes and Url hold Weight and UserCount
            // as text. Edition text uses the current UI culture's LCID.
            int localeId = Thread.CurrentThread.CurrentUICulture.LCID;
            var instNameDict = new StringMap();
            ComponentNode licInfoview = null;
            for (int i = 0; i < licenses.Count; i++)
            {
                CandidateItem xmlWL = licenses[i];
                licInfoview = new ComponentNode();
                licInfoview.Level = ComponentNode.LicenseLevel.Valid;
                // The row is added before its fields are set; later assignments still reach it
                // because the list holds the reference.
                lst.Add(licInfoview);
                int avSVs = xmlWL.UserCount - xmlWL.Weight;
                licInfoview.Summary = avSVs.ToString();
                licInfoview.Notes = xmlWL.Weight.ToString();
                licInfoview.Url = xmlWL.UserCount.ToString();
                licInfoview.Author = xmlWL.Year.ToString();
                // Candidates without a date window show the version through FormatDuration; those
                // with one show string-table text 954.
                licInfoview.Title = xmlWL.StartDate == DateTime.MinValue ?
                    FormatDuration(xmlWL.Month, xmlWL.Day) : StringTable.GetString(954);
                licInfoview.m_Name = xmlWL.m_Name;
                licInfoview.Version = LicenseType.GetEditionText(xmlWL.Kind, localeId);
                licInfoview.Tag = Properties.Resources.TableText_LocalLicence;
                // Tag is first set to the local-licence text, then chosen again by FPS: string
                // 11842 when FPS equals the footer label, and the local-licence text otherwise.
                if (xmlWL.FPS.Equals(LabelText.GetFooter()))
                {
                    licInfoview.Tag = StringTable.GetString(11842);
                }
                else
                {
                    licInfoview.Tag = Properties.Resources.TableText_LocalLicence;
                }
                licInfoview.LicenseText = Properties.Resources.LicText_Unlimited;
                // Expiry text follows a fixed order. A date window goes through SetExpiration with
                // EndDate; otherwise a positive DayCount fills pattern 37566 with Priority and
                // DayCount; otherwise the unlimited text stays.
                if (xmlWL.StartDate != DateTime.MinValue)
                    SetExpiration(licInfoview, xmlWL.EndDate);
                else if (xmlWL.DayCount > 0)
                    licInfoview.LicenseText = string.Format(StringTable.GetString(37566), xmlWL.Priority, xmlWL.DayCount);
                // Enterprise candidates can overwrite both Label and Tag. With DayCount and
                // Priority above 1, only Priority up to 10 changes them: DayCount 30 with Priority
                // 7 gives the in-days text, while Priority 12 leaves them. Any other case gives
                // the one-day text when Priority is 1 and the today text otherwise, which includes
                // DayCount 0 with Priority 5.
                if (xmlWL.Kind == LicenseType.GetEnterprise())
                {
                    if (xmlWL.DayCount > 1 && xmlWL.Priority > 1)
                    {
                        if (xmlWL.Priority <= 10)
                            licInfoview.Label = licInfoview.Tag =
                                string.Format(Properties.Resources.TableText_LicenceExpiredInDays, xmlWL.Priority);
                    }
                    else
                    {
                        if (xmlWL.Priority == 1)
                            licInfoview.Label = licInfoview.Tag = Properties.Resources.TableText_LicenceExpiredInDay;
                        else
                            licInfoview.Label = licInfoview.Tag = Properties.Resources.TableText_LicenceExpiredToday;
                    }
                }

                // Each found product becomes a child row forced to Valid. Each of that product's
                // Children becomes a sub-row named from the map by Year, falling back to the Year
                // text when no name is found.
                for (int j = 0; j < xmlWL.Matches.Count; j++)
                {
                    ProductNode instXml = xmlWL.Matches[j];
                    if (instXml != null)
                    {
                        ComponentNode instInfoView = CreateProductRow(instXml, instNameDict);
                        instInfoView.Level = ComponentNode.LicenseLevel.Valid;
                        licInfoview.Links.Add(instInfoView);
                        for (int k = 0; k < instXml.Children.Count; k++)
                        {
                            ComponentNode refInstInfo = new ComponentNode();
                            refInstInfo.Title = FormatDuration(instXml.Children[k].Month,
                                instXml.Children[k].Day);
                            instNameDict.Mappings.TryGetValue(instXml.Children[k].Year.ToString(),
                                out refInstInfo.m_Name);
                            if (refInstInfo.m_Name == null || refInstInfo.m_Name == "")
                                refInstInfo.m_Name = instXml.Children[k].Year.ToString();
                            instInfoView.Children.Add(refInstInfo);
                        }
                        // Overwritten for every found product, so the last non-null match decides
                        // whether the row is locked.
                        licInfoview.IsLocked = instXml.Dependents.Count > 0 || instXml.Dependencies.Count > 0;
                    }
                }
            }
        }

        /// <summary>
        /// Sets color and days
        /// </summary>
        private void SetExpiration(ComponentNode lic, DateTime expLic)
        {
            // Adding one day counts the end date itself as usable. With expLic at today's midnight
            // and the time at 15:00, nine hours remain, Days is 0 and the today text shows. From 2
            // to 31 days the count is shown, red up to 10 and yellow above. Beyond 31 days the
            // date is shown and BackColor is left as it was.
            var expirationTime = expLic.AddDays(1d) - DateTime.Now;
            if (expirationTime.Ticks < 0)
            {
                lic.LicenseText = Properties.Resources.TableText_Expired;
                lic.BackColor = Color.Red;
            }
            else if (expirationTime.Days == 0)
            {
                lic.LicenseText = Properties.Resources.TableText_ExpiredToday;
                lic.BackColor = Color.Red;
            }
            else if (expirationTime.Days == 1)
            {
                lic.LicenseText = string.Format(Properties.Resources.TableText_Day, 1);
                lic.BackColor = Color.Red;
            }
            else if (expirationTime.Days <= 31)
            {
                lic.LicenseText = string.Format(Properties.Resources.TableText_Days, expirationTime.Days);
                lic.BackColor = expirationTime.Days <= 10 ? Color.Red : Color.Yellow;
            }
            else
            {
                lic.LicenseText = dateParser.FormatDate(expLic);
            }
        }

        /// <summary>
        /// Looks for an installed product by its identifier in the all installed products
        /// </summary>
        /// <param name="productId"></param>
        /// <returns>null if not found</returns>
        internal ProductNode FindProduct(string productId)
        {
            // Linear search that stops at the first product whose Note equals the identifier; with
            // duplicates in AllProducts, the earliest one is returned.
            ProductNode retP = null;
            for (int i = 0; i < AllProducts.Count && retP == null; i++)
                retP = AllProducts[i].Note.Equals(productId) ? AllProducts[i] : null;
            return retP;
        }

        /// <summary>
        /// Reads two child lists of a reference node: identifiers under ProductPathBasics go to
        /// product.Dependencies, and those under PPUpds go to product.Dependents. Identifiers not
        /// found in AllProducts are skipped, and entries are appended without checking whether they
        /// are already present.
        /// </summary>
        internal void LinkDependencies(XmlNode node, ProductNode product)
        {
            XmlNode req = node.SelectSingleNode(ProductPathBasics);
            if (req != null)
            {
                XmlNodeList lst = req.SelectNodes(PPRef);
                for (int i = 0; i < lst.Count; i++)
                {
                    string identifier = lst[i].Attributes[LicenseNumber].Value;
                    var reqBy = FindProduct(identifier);
                    if (reqBy != null)
                        product.Dependencies.Add(reqBy);
                }
            }
            XmlNode upd = node.SelectSingleNode(PPUpds);
            if (upd != null)
            {
                XmlNodeList lst = upd.SelectNodes(PPRef);
                for (int i = 0; i < lst.Count; i++)
                {
                    string identifier = lst[i].Attributes[LicenseNumber].Value;
                    var updBl = FindProduct(identifier);
                    if (updBl != null)
                        product.Dependents.Add(updBl);
                }
            }
        }

        /// <summary>
        /// Builds the display row for a product. LoadLicenses and AppendRows both use it, and
        /// AppendRows then resets Level to Valid.
        /// </summary>
        private ComponentNode CreateProductRow(ProductNode inst, StringMap instNameDict)
        {
            DateTimeParser fmt = new DateTimeParser();
            ComponentNode licInfoview = new ComponentNode();
            licInfoview.Level = ComponentNode.LicenseLevel.Installed;
            // Level comes from the Index bits when Index is positive. The admin flag gives
            // Damaged, the system flag without admin gives Expired, and any other set bits give
            // Damaged; Index 0 stays Installed.
            if (inst.Index > 0)
            {
                if ((inst.Index & LicenseNode.FlagAdmin()) > 0)
                    licInfoview.Level = ComponentNode.LicenseLevel.Damaged;
                else if ((inst.Index & LicenseNode.FlagSystem()) > 0)
                    licInfoview.Level = ComponentNode.LicenseLevel.Expired;
                else
                    licInfoview.Level = ComponentNode.LicenseLevel.Damaged;
            }
            licInfoview.m_Name = inst.m_Name;
            licInfoview.Title = inst.StartDate == DateTime.MinValue ?
                FormatDuration(inst.Month, inst.Day) : StringTable.GetString(954);
            // Version and Author both go through pattern 37588, with the edition name and the Year
            // respectively.
            licInfoview.Version = string.Format(StringTable.GetString(37588), GetTypeName(inst.Kind));
            licInfoview.Author = string.Format(StringTable.GetString(37588), inst.Year);
            licInfoview.Hint = inst.Reference;
            licInfoview.LicenseText = Properties.Resources.LicText_Unlimited;
            // Products with the admin flag show the invalid text instead of any expiry, whether
            // they have a date window or a day count. Products with neither keep the unlimited
            // text.
            if (inst.StartDate != DateTime.MinValue)
            {
                if ((inst.Index & LicenseNode.FlagAdmin()) > 0)
                    licInfoview.LicenseText = Properties.Resources.TableText_Invalid;
                else
                    SetExpiration(licInfoview, inst.EndDate);
            }
            else if (inst.DayCount > 0)
            {
                if ((inst.Index & LicenseNode.FlagAdmin()) > 0)
                    licInfoview.LicenseText = Properties.Resources.TableText_Invalid;
                else
                    licInfoview.LicenseText = string.Format(StringTable.GetString(37566), inst.Priority, inst.DayCount);
            }
            if (inst.RatioValue > 0)
                licInfoview.Author += StringTable.GetString(37598);
            // User counts of zero or below are shown as 1.
            licInfoview.Url = string.Format(StringTable.GetString(37588), (inst.UserCount > 0 ? inst.UserCount : 1));
            // A purchase date that fails the fixed-format parse is ignored, and Created keeps
            // whatever value the new row already had.
            try
            {
                if (inst.DateText != null && inst.DateText.Length > 0)
                {
                    DateTime purchLic = fmt.ParseDateWithFixedFormat(inst.DateText);
                    licInfoview.Created = purchLic;
                }
            }
            catch { }
            // Tier 0 means a full version. Otherwise, Tier equal to Year marks an update and any
            // other Tier an upgrade, followed by pattern 37608 with the name mapped from Tier and
            // the required version from Series and Sequence. An unmapped Tier leaves the name
            // null, which string.Format writes as empty text.
            if (inst.Tier == 0)
                licInfoview.Path = Properties.Resources.LicText_FullVersion;
            else
            {
                string instName = "";
                instNameDict.Mappings.TryGetValue(inst.Tier.ToString(), out instName);
                if (inst.Tier == inst.Year)
                    licInfoview.Path = Properties.Resources.LicText_Update;
                else
                    licInfoview.Path = Properties.Resources.LicText_Upgrade;
                string reqVer = FormatDuration(inst.Series, inst.Sequence);
                licInfoview.Path += string.Format(StringTable.GetString(37608), instName, reqVer);
            }
            licInfoview.Category = inst.Note;
            // Same Enterprise rules as in AppendRows, but only Label is set here; Tag picks it up
            // below for products with Index 0 and no hint.
            if (inst.Kind == LicenseType.GetEnterprise())
            {
                if (inst.DayCount > 1 && inst.Priority > 1)
                {
                    if (inst.Priority <= 10)
                        licInfoview.Label = string.Format(Properties.Resources.TableText_LicenceExpiredInDays, inst.Priority);
                }
                else
                {
                    if (inst.Priority == 1)
                        licInfoview.Label = Properties.Resources.TableText_LicenceExpiredInDay;
                    else
                        licInfoview.Label = Properties.Resources.TableText_LicenceExpiredToday;
                }
            }
            // Tag defaults to the product's hint; only Index 0 with an empty hint, or the admin
            // flag, replaces it.
            licInfoview.Tag = inst.Hint;
            if (inst.Index == 0)
            {
                if (inst.Hint.Length == 0)
                {
                    // The new-today icon applies when the fixed-format purchase date falls on
                    // today's date; a parse failure just leaves no icon.
                    try
                    {
                        if (inst.DateText != null && inst.DateText.Length > 0)
                        {
                            if (fmt.ParseDateWithFixedFormat(inst.DateText).Date == DateTime.Now.Date)
                                licInfoview.Icon = Properties.Resources.TableText_LicenceNewToday;
                        }
                    }
                    catch { }
                    // Tag is built in order for this case. It starts as the alias or the
                    // local-licence text, then any Label replaces it, then any icon is appended
                    // after separator string 54.
                    if (inst.Alias != null && inst.Alias.Length > 0)
                        licInfoview.Tag = inst.Alias;
                    else
                        licInfoview.Tag = Properties.Resources.TableText_LocalLicence;

                    if (licInfoview.Label != null && licInfoview.Label.Length > 0)
                        licInfoview.Tag = licInfoview.Label;

                    if (licInfoview.Icon != null && licInfoview.Icon.Length > 0)
                    {
                        if (licInfoview.Tag == null)
                            licInfoview.Tag = licInfoview.Icon;
                        else
                            licInfoview.Tag = licInfoview.Tag + StringTable.GetString(54) + licInfoview.Icon;
                    }
                }
            }
            else if ((inst.Index & LicenseNode.FlagAdmin()) > 0)
                licInfoview.Tag = Properties.Resources.TableText_SystemTimeManipulation;

            return licInfoview;
        }

        /// <summary>
        /// Edition name for the current UI culture, resolved through its LCID.
        /// </summary>
        internal string GetTypeName(int value)
        {
            int localeId = Thread.CurrentThread.CurrentUICulture.LCID;
            return LicenseType.GetEditionText(value, localeId);
        }

        /// <summary>
        /// Row for an installed product that a local network license covers. With an end date it
        /// gets SetExpiration's text and string 954 as title; otherwise it gets the version from
        /// FormatDuration. The tag names the server IP from the app state's server configuration.
        /// </summary>
        private ComponentNode CreateNetRow(ProductNode inst, StringMap instNameDict)
        {
            ComponentNode licInfoview = new ComponentNode();
            licInfoview.Level = ComponentNode.LicenseLevel.ValidNet;
            licInfoview.m_Name = inst.m_Name;
            if (inst.EndDate != DateTime.MinValue)
            {
                SetExpiration(licInfoview, inst.EndDate);
                licInfoview.Title = StringTable.GetString(954);
            }
            else
                licInfoview.Title = FormatDuration(inst.Month, inst.Day);
            licInfoview.Tag = Properties.Resources.VwText_LicFromNetService
                + StringTable.GetString(31786) + Startup2.GetAppState().GetServerConfig().IP + StringTable.GetString(31794);
            licInfoview.Notes = StringTable.GetString(21840);
            licInfoview.Version = GetTypeName(LicenseType.Single);
            return licInfoview;
        }

        /// <summary>
        /// Row for an installed product that no local network license covers: level ExpiredNet, the
        /// no-licence tag, and Created set to DateTime.MinValue. An empty name falls back to the
        /// map entry for the product's Year.
        /// </summary>
        private ComponentNode CreateMissingNetRow(ProductNode inst, StringMap instNameDict)
        {
            ComponentNode licInfoview = new ComponentNode();
            licInfoview.Level = ComponentNode.LicenseLevel.ExpiredNet;
            licInfoview.m_Name = inst.m_Name;
            if (licInfoview.m_Name == null || licInfoview.m_Name.Length == 0)
            {
                instNameDict.Mappings.TryGetValue(inst.Year.ToString(), out licInfoview.m_Name);
            }
            licInfoview.Title = FormatDuration(inst.Month, inst.Day);
            licInfoview.Tag = Properties.Resources.TableText_NoLicence;
            licInfoview.LicenseText = StringTable.GetString(21840);
            licInfoview.Created = DateTime.MinValue;
            licInfoview.Version = GetTypeName(LicenseType.Single);
            return licInfoview;
        }

        /// <summary>
        /// Rebuilds the network rows in Works; the loop body runs once and returns.
        /// </summary>
        internal void RefreshInstalled()
        {
            IsOffline = false;
            List<ProductNode> netList = null;
            List<ProductNode> netLoclist = null;
            List<ProductNode> notLocList = new List<ProductNode>();
            List<ProductNode> addedNetLicsFound = new List<ProductNode>();
            while (true)
            {
                netList = LoadInstalledProducts();
                // This return comes before the removal below, so with no installed products the
                // network rows already in Works stay, and IsOffline stays false.
                if (netList == null || netList.Count == 0)
                    return;
                var insts = Groups[(int)GroupIndex.Works];
                // Backward loops let RemoveAt run without skipping unvisited rows; both network
                // levels are removed before new rows are added.
                for (int i = insts.Count - 1; i >= 0; i--)
                {
                    if (insts[i].Level == ComponentNode.LicenseLevel.ValidNet)
                        insts.RemoveAt(i);
                }
                for (int i = insts.Count - 1; i >= 0; i--)
                {
                    if (insts[i].Level == ComponentNode.LicenseLevel.ExpiredNet)
                        insts.RemoveAt(i);
                }
                // compare with net licenses of local machine
                var locDoc = Startup2.GetProductManager().GetStatusIndicator().GetLicenseStateXml();
                // A null local state marks the catalog offline.
                IsOffline = locDoc == null ? true : false;
                netLoclist = LicenseStatusEvaluator.LoadFromXml(locDoc, dateParser);
                // A local license that already covered an earlier product is reused without being
                // added again; otherwise the first covering license in the local list is recorded.
                // So three installed products covered by one local license give a single net row,
                // and each uncovered product gives its own missing row.
                for (int i = 0; i < netList.Count; i++)
                {
                    while (true)
                    {
                        bool mentioned = false;
                        ProductNode netLic = netList[i];
                        for (int j = 0; j < addedNetLicsFound.Count && !mentioned; j++)
                            mentioned = addedNetLicsFound[j].Covers(netLic, false);
                        if (mentioned)
                            break;
                        // this is on purpose calculated here again
                        if (!mentioned)
                        {
                            for (int j = 0; j < netLoclist.Count && !mentioned; j++)
                            {
                                mentioned = netLoclist[j].Covers(netLic, false);
                                if (mentioned)
                                    addedNetLicsFound.Add(netLoclist[j]);
                            }
                        }
                        if (!mentioned)
                            notLocList.Add(netLic);
                        break;
                    }
                }
                // build view objects
                var nfInstNameDict = new StringMap();
                for (int i = 0; i < addedNetLicsFound.Count; i++)
                {
                    ComponentNode inst = CreateNetRow(addedNetLicsFound[i], nfInstNameDict);
                    insts.Add(inst);
                }
                // build view objects
                for (int i = 0; i < notLocList.Count; i++)
                {
                    ComponentNode inst = CreateMissingNetRow(notLocList[i], nfInstNameDict);
                    insts.Add(inst);
                }
                return;
            }
        }

        /// <summary>
        /// Asks the service for installed products and keeps only those whose Licensed attribute
        /// equals string 21834. The list is read from last to first, so the result is in reverse
        /// document order. A missing response node or product list gives an empty list rather than
        /// null.
        /// </summary>
        internal List<ProductNode> LoadInstalledProducts()
        {
            LicenceXmlBuilder xmlLicense = new LicenceXmlBuilder(notificationSink);
            XmlDocument intDoc = xmlLicense.CreateLicenceRequest(FctInstProd);
            XmlDocument netLicsSrv = Startup2.GetSoapClient().Call(intDoc);
            List<ProductNode> retLst = new List<ProductNode>();
            XmlNodeList instXmlLst = null;
            while (true)
            {
                XmlNode node = netLicsSrv.DocumentElement.SelectSingleNode(ResponseNodePath());
                if (node == null)
                {
                    break;
                }
                instXmlLst = node.SelectNodes(ResourceNames.InstProducts);
                if (instXmlLst == null)
                {
                    break;
                }
                for (int i = instXmlLst.Count - 1; i >= 0; i--)
                {

                    if (instXmlLst[i].Attributes[Licensed].Value.Equals(StringTable.GetString(21834)))
                    {
                        ProductNode newInstan = new ProductNode();
                        newInstan.m_Name = instXmlLst[i].Attributes[Name].Value;
                        // MajorVersion, SubVersion and ProductId map to Month, Day and Year, the
                        // same mapping LoadLicenses uses for candidates.
                        newInstan.Month = Int32.Parse(instXmlLst[i].Attributes[MajorVersion].Value);
                        newInstan.Day = Int32.Parse(instXmlLst[i].Attributes[SubVersion].Value);
                        newInstan.Year = Int32.Parse(instXmlLst[i].Attributes[ProductId].Value);
                        retLst.Add(newInstan);
                    }

                }
                break;
            }
            return retLst;
        }

        /// <summary>
        /// Parses a license-state document with the catalog's shared date parser.
        /// </summary>
        internal List<ProductNode> ParseProducts(XmlDocument netLic)
        {
            return LicenseStatusEvaluator.LoadFromXml(
                netLic, dateParser);
        }

        /// <summary>
        /// Orders rows by name ascending, then by Title and Version descending. With equal names,
        /// titles "5.1" and "4.0" compare to a positive value, which negated sorts "5.1" first.
        /// </summary>
        internal class RowComparer : IComparer<ComponentNode>
        {
            internal RowComparer() { }

            public int Compare(ComponentNode x, ComponentNode y)
            {
                ComponentNode left = x;
                ComponentNode right = y;
                int result = 0;
                while (true)
                {
                    result = left.m_Name.CompareTo(right.m_Name);
                    if (result != 0)
                        break;
                    result = -1 * left.Title.CompareTo(right.Title);
                    if (result != 0)
                        break;
                    result = -1 * left.Version.CompareTo(right.Version);
                    break;
                }
                return result;
            }
        }

        /// <summary>
        /// Indexes into Groups; Maximum is the count of real groups and the loop bound used when
        /// creating, clearing and sorting them.
        /// </summary>
        internal enum GroupIndex
        {
            Works = 0,
            Linked = 1,
            Workarounds = 2,
            Regular = 3,
            Expired = 4,
            Damaged = 5,
            Maximum = 6
        }
    }
}
