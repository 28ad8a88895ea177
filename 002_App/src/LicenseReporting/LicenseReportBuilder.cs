/*
 * Builds XML report documents about licenses and dongles. Every document is loaded by name through
 * LoadReport and then filled in. BuildDongleReport adds one element per dongle from an
 * IReportSource under a root node of the loaded template. AddProductAttributes writes a fixed set
 * of product and license attributes onto a given node from an ErrorInfo, using the source to find
 * a dongle and the catalog to find product names. ReadLicenseStates works the other way, turning
 * matching child nodes into LicenseState objects built from three integers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Management;

namespace LicenseReporting
{
    /// <summary>
    /// Implements IReportBuilder explicitly, so rnFTGg1qEv can be reached only through that
    /// interface, and it simply forwards to LoadReport.
    /// </summary>
    internal class LicenseReportBuilder : WsyDK0fjDsSgqWetjZv.AppInfo, WQplvifo17VZiorLZalveRo.IReportBuilder
    {
        /// <summary>
        /// Created once in the constructor and used only to format the two dates at the end of
        /// AddProductAttributes.
        /// </summary>
        private DateTimeParsing.DateTextConverter dateConverter;

        /// <summary>
        /// The logger goes straight to the base constructor; this class keeps no reference of its
        /// own.
        /// </summary>
        internal LicenseReportBuilder(TbD2IsZmWjHGBJ1axc.ILogger logger)
            : base(logger)
        {
            dateConverter = new DateTimeParsing.DateTextConverter();
        }

        XmlDocument WQplvifo17VZiorLZalveRo.IReportBuilder.rnFTGg1qEv(string name)
        {
            var document = this.LoadReport(name);

            return document;
        }

        /// <summary>
        /// Single point where report documents are obtained: the interface member and
        /// BuildDongleReport both come through here, so a change to how documents load affects
        /// both.
        /// </summary>
        internal XmlDocument LoadReport(string name)
        {
            var document = this.lQ36uoqDkC(name);

            return document;
        }

        internal XmlDocument BuildDongleReport(UAHi3CffBwgPBPvVAq2.IReportSource source)
        {
            var document = this.LoadReport(Ohve1JrvNk4EUNwn1BH.XmlNames.FctGetDongles);
            // SelectSingleNode returns null when nothing matches; root is used only inside the
            // Count check, so an empty dongle list never touches it.
            var root = document.DocumentElement.SelectSingleNode(Ohve1JrvNk4EUNwn1BH.XmlNames.obEi2yR1WH());
            List<KPYuSPFtZd84NfqiHg.DongleEntry> dongles = source.XrTTxqxMLc();

            // With no dongles the document is returned as loaded, with no empty list element
            // added.
            if (dongles.Count > 0)
            {
                var dongleList = document.CreateNode(XmlNodeType.Element, phrwHXr27tLIhxjXNrk.AppConfig.Dongles, null);
                root.AppendChild(dongleList);

                // Each entry becomes one child element with two attributes, FP and the one named
                // by olAAoXQbDf. Two entries, for example, give one list element with two children
                // in the list's order.
                for (int i = 0; i < dongles.Count; i++)
                {
                    var dongleNode = document.CreateNode(XmlNodeType.Element, phrwHXr27tLIhxjXNrk.AppConfig.Dongle, null);
                    dongleList.AppendChild(dongleNode);

                    var attribute = document.CreateAttribute(Ohve1JrvNk4EUNwn1BH.XmlNames.FP);
                    attribute.Value = dongles[i].r9BTArZSv7();
                    dongleNode.Attributes.Append(attribute);

                    attribute = document.CreateAttribute(Ohve1JrvNk4EUNwn1BH.XmlNames.olAAoXQbDf());
                    string value = dongles[i].lcfTJk2on1();
                    // A null value becomes an empty string, so this attribute always has a value;
                    // the FP value above gets no such substitution.
                    attribute.Value = value != null ? value : "";
                    dongleNode.Attributes.Append(attribute);
                }
            }

            return document;
        }

        /// <summary>
        /// Fills node with attributes for one product's license state. The error flag mCH5s7HNtj
        /// decides how much is real: when hasDetails is true, version, type, fingerprint, date,
        /// update and dongle data are copied in; otherwise only name, message and flag carry
        /// information and the rest keep their defaults.
        /// </summary>
        internal void AddProductAttributes(XmlNode node, x01YFursF1FadvZ4Zbp.ErrorInfo info, UAHi3CffBwgPBPvVAq2.IReportSource source, T7XMaoOSdVnaOQ7DEpe.ProductCatalog catalog)
        {
            string productName = info.ProdName;
            // Every field in this block starts from the same resource string, so a report without
            // details still writes these attributes with that shared value; the block after it
            // starts empty instead.
            string mainVersion = Helpers2.ResourceStrings.O4XpMVEqj3(2056);
            string subVersion = Helpers2.ResourceStrings.O4XpMVEqj3(2056);
            string id = Helpers2.ResourceStrings.O4XpMVEqj3(2056);
            string typeText = Helpers2.ResourceStrings.O4XpMVEqj3(2056);
            string typeId = Helpers2.ResourceStrings.O4XpMVEqj3(2056);
            string dateText = Helpers2.ResourceStrings.O4XpMVEqj3(2056);
            string updateText = Helpers2.ResourceStrings.O4XpMVEqj3(2056);
            string message = Helpers2.ResourceStrings.O4XpMVEqj3(2056);
            string days = Helpers2.ResourceStrings.O4XpMVEqj3(2056);
            string daysRemaining = Helpers2.ResourceStrings.O4XpMVEqj3(2056);
            string latestMainVersion = Helpers2.ResourceStrings.O4XpMVEqj3(2056);
            string latestSubVersion = Helpers2.ResourceStrings.O4XpMVEqj3(2056);
            string latestId = Helpers2.ResourceStrings.O4XpMVEqj3(2056);
            string licenseName = Helpers2.ResourceStrings.O4XpMVEqj3(2056);
            string runtimeText = "";
            string reactText = "";
            string fingerprint = "";
            string fingerprints = "";
            string errorDetails = "";
            string extraInfo = "";
            string dongleText = "";
            string coText = "";
            string licUsers = "";

            // The name falls back in steps: the info's own name, then a catalog lookup by product
            // ID, then a fixed resource string, each step running only when the one before gave an
            // empty name.
            if (productName.Length == 0)
            {
                productName = catalog.b1yTFCmkYl(info.bWBKHhoRgw());
            }

            if (productName.Length == 0)
            {
                productName = Helpers2.ResourceStrings.O4XpMVEqj3(26520);
            }

            // Captured before the branch, so ErrFlag gets written whichever branch runs.
            string errorFlag = info.mCH5s7HNtj.ToString();

            // Details are shown when the flag is zero or holds every bit of at least one of four
            // masks. With a mask of 0x4 and a flag of 0x6, for example, 0x6 & 0x4 equals 0x4, so
            // hasDetails is true.
            bool hasDetails = info.mCH5s7HNtj == 0
                || (info.mCH5s7HNtj & x01YFursF1FadvZ4Zbp.ErrorInfo.EgkxeQ2C74()) == x01YFursF1FadvZ4Zbp.ErrorInfo.EgkxeQ2C74()
                || (info.mCH5s7HNtj & x01YFursF1FadvZ4Zbp.ErrorInfo.mHMxBTfnba()) == x01YFursF1FadvZ4Zbp.ErrorInfo.mHMxBTfnba()
                || (info.mCH5s7HNtj & x01YFursF1FadvZ4Zbp.ErrorInfo.y0gxHVXAre()) == x01YFursF1FadvZ4Zbp.ErrorInfo.y0gxHVXAre()
                || (info.mCH5s7HNtj & x01YFursF1FadvZ4Zbp.ErrorInfo.rKGxh0qvOJ()) == x01YFursF1FadvZ4Zbp.ErrorInfo.rKGxh0qvOJ();

            if (hasDetails)
            {
                mainVersion = info.xhHKn2hr9n().ToString();
                subVersion = info.fjSKlOVCkt().ToString();
                id = info.bWBKHhoRgw().ToString();
                typeText = LyrlB1rnRjMGuvDtCkx.DateRuleKind.NSLTeb1QPl(info.sY5gt3xTN5);
                typeId = info.sY5gt3xTN5.ToString();
                coText = info.Co.ToString();
                fingerprint = info.FP;
                fingerprints = info.FPS;
                errorDetails = info.OCG5ADTt4j();
                extraInfo = info.t4bg20DmBI();

                // A numeric user count is reported only for the Net and Multiple rule kinds; every
                // other kind gets a resource string instead.
                if (info.sY5gt3xTN5 == LyrlB1rnRjMGuvDtCkx.DateRuleKind.Net || info.sY5gt3xTN5 == LyrlB1rnRjMGuvDtCkx.DateRuleKind.Multiple)
                {
                    licUsers = info.LicUsers.ToString();
                }
                else
                {
                    licUsers = Helpers2.ResourceStrings.O4XpMVEqj3(1640);
                }

                // Only an RT of exactly 1 produces text; any other value leaves the attribute
                // empty.
                if (info.RT == 1)
                {
                    runtimeText = Helpers2.ResourceStrings.O4XpMVEqj3(7050);
                }
                else
                {
                    runtimeText = "";
                }

                // Any exception while reading React is swallowed, leaving reactText empty.
                try
                {
                    if (info.React != null)
                    {
                        reactText = info.React;
                    }
                }
                catch
                {
                }

                days = info.Days.ToString();
                daysRemaining = info.ApkgSexYad().ToString();
                dateText = info.Date;
                // Default update text, replaced below only when the latest ID is positive.
                updateText = zsWY6NfTHyAScgI1MXc.MessageTexts.XnuJvq3On9();

                // The update text turns on two tests: whether the latest ID differs from the
                // current product ID, and whether the flag is zero. A different ID with a nonzero
                // flag names the other product through the catalog and adds its latest versions;
                // the same ID with a nonzero flag adds only the versions.
                if (info.D5AgyUfedV() > 0)
                {
                    if (info.D5AgyUfedV() != info.bWBKHhoRgw())
                    {
                        if (info.mCH5s7HNtj == 0)
                        {
                            updateText = zsWY6NfTHyAScgI1MXc.MessageTexts.Kf073rugNL();
                        }
                        else
                        {
                            updateText = Helpers2.ResourceStrings.O4XpMVEqj3(26552);
                            string latestName = catalog.b1yTFCmkYl(info.D5AgyUfedV());
                            // Joined as prefix, latest product name, separator, latest main
                            // version, separator, latest sub version.
                            updateText = updateText + latestName + Helpers2.ResourceStrings.O4XpMVEqj3(910) + info.drUgOGSKBF().ToString() + Helpers2.ResourceStrings.O4XpMVEqj3(26496) + info.eRSgIHZvmI().ToString();
                        }
                    }
                    else
                    {
                        if (info.mCH5s7HNtj == 0)
                        {
                            updateText = zsWY6NfTHyAScgI1MXc.MessageTexts.hUa7FIiUnW();
                        }
                        else
                        {
                            updateText = Helpers2.ResourceStrings.O4XpMVEqj3(26582);
                            updateText = updateText + info.drUgOGSKBF().ToString() + Helpers2.ResourceStrings.O4XpMVEqj3(26496) + info.eRSgIHZvmI().ToString();
                        }
                    }
                }

                message = info.Message;
                latestMainVersion = info.drUgOGSKBF().ToString();
                latestSubVersion = info.eRSgIHZvmI().ToString();
                latestId = info.D5AgyUfedV().ToString();
                licenseName = info.wGCgDj02yo();

                // Dongle text is built only when DxJ5K6ZOhn returns a non-empty value, which the
                // source then uses to look the dongle up.
                if (info.DxJ5K6ZOhn() != null && info.DxJ5K6ZOhn().Length > 0)
                {
                    dongleText = zsWY6NfTHyAScgI1MXc.MessageTexts.neY7Gj8BQW();
                    KPYuSPFtZd84NfqiHg.DongleEntry dongle = source.ooETnpHZsI(info.DxJ5K6ZOhn());

                    if (dongle != null)
                    {
                        string dongleName = dongle.lcfTJk2on1();
                        // The name is wrapped between two resource strings only when it is
                        // non-empty, and the gsyTMTcUxw value is added when non-null; a dongle
                        // with neither leaves just the base text.
                        dongleText = dongleText + ((dongleName != null && dongleName.Length > 0) ? Helpers2.ResourceStrings.O4XpMVEqj3(26610) + dongleName + Helpers2.ResourceStrings.O4XpMVEqj3(26618) : "");

                        string dongleInfo = dongle.gsyTMTcUxw();
                        dongleText = dongleText + (dongleInfo != null ? Helpers2.ResourceStrings.O4XpMVEqj3(26624) + dongleInfo : "");
                    }
                    else
                    {
                        // A lookup that finds nothing adds a different resource string instead of
                        // dongle details.
                        dongleText = dongleText + Helpers2.ResourceStrings.O4XpMVEqj3(26640);
                    }
                }
            }
            else
            {
                // Without details, an empty message from the info is replaced by a stock text from
                // MessageTexts.
                if (info.Message.Length != 0)
                {
                    message = info.Message;
                }
                else
                {
                    message = zsWY6NfTHyAScgI1MXc.MessageTexts.VmXCR3k98N();
                }
            }

            // Every attribute in this run is written whichever branch ran, in this fixed order, so
            // a reader can count on all of these names being present.
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.Name, productName);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.MV, mainVersion);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.SV, subVersion);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.ID, id);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.Type, typeText);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.Date, dateText);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.Days, days);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.DaysRem, daysRemaining);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.Upd, updateText);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.Msg, message);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.BMV, latestMainVersion);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.BSV, latestSubVersion);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.BID, latestId);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.LN, licenseName);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.RT, runtimeText);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.React, reactText);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.TypeID, typeId);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.FP, fingerprint);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.FPS, fingerprints);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.JVXAM5mZIu(), extraInfo);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.AG3AEGa4s6(), errorDetails);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.QVAAnr3PiF(), dongleText);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.ErrFlag, errorFlag);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.Co, coText);
            this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.LicUsers, licUsers);

            // The two date attributes are written only when both dates are set; if either one
            // equals DateTime.MinValue, neither is written.
            if (info.PSmg6QLyZs() != DateTime.MinValue && info.IY9gGO6NDX() != DateTime.MinValue)
            {
                this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.lnjAJxRaAc(), dateConverter.FormatDate(info.PSmg6QLyZs()));
                this.SetAttribute(node, Ohve1JrvNk4EUNwn1BH.XmlNames.H38AKsKnNu(), dateConverter.FormatDate(info.IY9gGO6NDX()));
            }
        }

        /// <summary>
        /// The attribute is created through the node's own OwnerDocument, because an XmlDocument
        /// accepts only nodes it created. Appending an attribute whose name is already present
        /// replaces the old one.
        /// </summary>
        internal void SetAttribute(XmlNode node, string name, string value)
        {
            XmlAttribute attribute = node.OwnerDocument.CreateAttribute(name);
            attribute.Value = value;
            node.Attributes.Append(attribute);
        }

        /// <summary>
        /// Reads each node matched by a resource-string XPath under node and turns it into a
        /// LicenseState. The list holds one entry per match, in document order, and is empty when
        /// nothing matches.
        /// </summary>
        internal List<onWMOZfbAgJuqd6U9NG.LicenseState> ReadLicenseStates(XmlNode node)
        {
            List<onWMOZfbAgJuqd6U9NG.LicenseState> states = new List<onWMOZfbAgJuqd6U9NG.LicenseState>();
            XmlNodeList nodes = node.SelectNodes(Helpers2.ResourceStrings.O4XpMVEqj3(290));

            for (int i = 0; i < nodes.Count; i++)
            {
                // Each of the three values defaults to 0 and is parsed in its own try block, so a
                // missing attribute or non-numeric text zeroes only that value. Attributes "3",
                // "x" and a missing one, for example, give a state built from 3, 0, 0.
                int first = 0;
                int second = 0;
                int third = 0;

                try
                {
                    first = int.Parse(nodes[i].Attributes[Helpers2.ResourceStrings.O4XpMVEqj3(458)].Value);
                }
                catch
                {
                }

                try
                {
                    second = int.Parse(nodes[i].Attributes[Helpers2.ResourceStrings.O4XpMVEqj3(466)].Value);
                }
                catch
                {
                }

                try
                {
                    third = int.Parse(nodes[i].Attributes[Helpers2.ResourceStrings.O4XpMVEqj3(474)].Value);
                }
                catch
                {
                }
                states.Add(new onWMOZfbAgJuqd6U9NG.LicenseState(first, second, third));
            }

            return states;
        }
    }
}
