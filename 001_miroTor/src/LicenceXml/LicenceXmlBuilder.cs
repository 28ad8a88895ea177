/*
 * Builds the XML request documents for the licence web service and reads product entries back out
 * of reply nodes. CreateLicenceRequest and CreateRootElement start a document with the declaration
 * taken from the string table and a root element, and SetAttribute and AddElement extend it.
 * FillEntry copies a product element's attributes into a ProductNode and builds one child
 * ProductNode per child node, naming the children through the given report provider. A
 * DateTimeParser held per instance converts the start and end date attributes.
 */
using System;
using System.Xml;
using Licensing;
using Licensing5;
using LicensingCore;
using ProductTree;
using Reports;
using ResourceStrings;
using DateTimeFormatting;
using Notifications;

namespace LicenceXml
{
    /// <summary>
    /// Construye los documentos xml de los servicios web del plugin
    /// </summary>
    internal class LicenceXmlBuilder
    {
        protected INotificationSink Source;
        private DateTimeParser m_DateParser;

        /// <summary>
        /// Version and encoding text come from string table entries 140 and 150, and every
        /// declaration written here uses them.
        /// </summary>
        internal static string Version
        {
            get
            {
                return StringTable.GetString(140);
            }
        }

        internal static string Encoding()
        {
            return StringTable.GetString(150);
        }

        internal LicenceXmlBuilder(INotificationSink PluginState)
        {
            Source = null;
            m_DateParser = new DateTimeParser();
            Source = PluginState;
        }

        /// <summary>
        /// ParentNode must be an element inside a document, because the attribute is created
        /// through its OwnerDocument; appending a name that is already present replaces the old
        /// attribute.
        /// </summary>
        internal void SetAttribute(XmlNode ParentNode, string _Name, string _Value)
        {
            XmlAttribute _Attr = ParentNode.OwnerDocument.CreateAttribute(_Name);
            _Attr.Value = _Value;
            ParentNode.Attributes.Append(_Attr);
        }

        internal XmlNode AddElement(XmlNode ParentNode, string _Name)
        {
            XmlNode _Node = ParentNode.OwnerDocument.CreateElement(_Name);
            _ = ParentNode.AppendChild(_Node);
            return _Node;
        }

        /// <summary>
        /// With a null or empty operation the document holds only the declaration and root.
        /// Otherwise the root gets one child named by EndPoint(), carrying the operation in the
        /// attribute named by LicenseSettings.Name. ActivationChecker.IsActive looks up that same
        /// EndPoint() value in the reply.
        /// </summary>
        internal XmlDocument CreateLicenceRequest(string e)
        {
            // Documento resultado
            XmlDocument _CallDoc = new XmlDocument();

            // Version y codificacion del documento XML
            _ = _CallDoc.AppendChild(_CallDoc.CreateXmlDeclaration(Version, Encoding(), null));

            // Nodo raiz
            XmlNode _Root = _CallDoc.CreateElement(LicenseSettings.ResourceText01());
            _ = _CallDoc.AppendChild(_Root);

            if (e != null && e.Length > 0)
            {
                // Tipo de proceso (operacion)
                XmlNode _Node = _CallDoc.CreateElement(LicenseSettings.EndPoint());
                _ = _Root.AppendChild(_Node);
                XmlAttribute _Attr = _CallDoc.CreateAttribute(LicenseSettings.Name);
                _Attr.Value = e;
                _ = _Node.Attributes.Append(_Attr);
            }

            return _CallDoc;
        }

        /// <summary>
        /// Expects an empty document, since XmlDocument accepts only one root element and a second
        /// call on the same document throws.
        /// </summary>
        internal XmlNode CreateRootElement(XmlDocument xmlDoc, string _Type)
        {
            // Version y codificacion del documento XML
            _ = xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration(Version, Encoding(), null));

            // Nodo raiz
            XmlNode _Root = xmlDoc.CreateElement(_Type);
            _ = xmlDoc.AppendChild(_Root);

            return _Root;
        }

        /// <summary>
        /// Name, ID, MV, SV and Type are required: a missing one, or a non-numeric number, is not
        /// caught and leaves e partly filled. The remaining attributes are optional and fall back
        /// to defaults or earlier values.
        /// </summary>
        internal void FillEntry(ProductNode e, XmlNode xmlNode, IReportProvider reportProvider)
        {
            e.Node = xmlNode;
            e.m_Name = xmlNode.Attributes[LicensingKeys.ProductInfoKeys.Name].Value;
            e.Year = int.Parse(xmlNode.Attributes[LicensingKeys.ModuleKeys.ID].Value);
            e.Month = int.Parse(xmlNode.Attributes[LicensingKeys.ModuleKeys.MV].Value);
            e.Day = int.Parse(xmlNode.Attributes[LicensingKeys.ModuleKeys.SV].Value);
            e.Kind = LicenseType.ParseEdition(xmlNode.Attributes[LicensingKeys.ProductInfoKeys.Type].Value);
            try
            {
                // The note is cleared first, so an absent LN attribute never leaves an older note
                // in place.
                e.SetNote("");
                if (xmlNode.Attributes[LicensingKeys.ProductInfoKeys.LN] != null)
                {
                    if (xmlNode.Attributes[LicensingKeys.ProductInfoKeys.LN].Value != null)
                    {
                        e.SetNote(xmlNode.Attributes[LicensingKeys.ProductInfoKeys.LN].Value);
                    }
                }
            }
            catch (Exception ex2)
            {
                e.SetNote("");
            }

            if (xmlNode.Attributes[LicensingKeys.ProductInfoKeys.Days] != null)
            {
                if (xmlNode.Attributes[LicensingKeys.ProductInfoKeys.Days].Value != null)
                {
                    if (xmlNode.Attributes[LicensingKeys.ProductInfoKeys.Days].Value.Length > 0)
                    {
                        e.DayCount = int.Parse(xmlNode.Attributes[LicensingKeys.ProductInfoKeys.Days].Value);
                        // A non-positive day count is raised to 30 only for the Enterprise type:
                        // Days="0" gives 30, while Days="-5" on a Single entry stays -5. A
                        // non-numeric Days value is not caught.
                        if (e.Kind == LicenseType.GetEnterprise())
                        {
                            if (e.DayCount <= 0)
                            {
                                e.DayCount = 30;
                            }
                        }
                    }
                }
            }

            if (xmlNode.Attributes[LicensingKeys.ProductInfoKeys.RT] != null)
            {
                if (xmlNode.Attributes[LicensingKeys.ProductInfoKeys.RT].Value != null)
                {
                    if (xmlNode.Attributes[LicensingKeys.ProductInfoKeys.RT].Value.Length > 0)
                    {
                        try
                        {
                            // A bad RT value is ignored, and RatioValue keeps whatever it held.
                            e.RatioValue = int.Parse(xmlNode.Attributes[LicensingKeys.ProductInfoKeys.RT].Value);
                        }
                        catch (Exception ex3)
                        {
                        }
                    }
                }
            }

            // Users ends as -1 when the attribute is missing or not numeric, 1 when it is present
            // but empty, and the parsed number otherwise.
            int _Users = -1;
            if (xmlNode.Attributes[LicensingKeys.ProductInfoKeys.Users] != null)
            {
                if (xmlNode.Attributes[LicensingKeys.ProductInfoKeys.Users].Value != null)
                {
                    try
                    {
                        if (xmlNode.Attributes[LicensingKeys.ProductInfoKeys.Users].Value.Length > 0)
                        {
                            _Users = int.Parse(xmlNode.Attributes[LicensingKeys.ProductInfoKeys.Users].Value);
                        }
                        else
                        {
                            _Users = 1;
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            if (xmlNode.Attributes[LicensingKeys.UpdateAndLicenceKeys.React]!=null)
            {
                if (xmlNode.Attributes[LicensingKeys.UpdateAndLicenceKeys.React].Value!=null)
                {
                    e.Remark = xmlNode.Attributes[LicensingKeys.UpdateAndLicenceKeys.React].Value;
                }
            }
            // Dates are set only when both attributes exist; with just one of them, neither date
            // changes.
            if (xmlNode.Attributes[LicensingKeys.ProductInfoKeys.ProductBuild()] != null &&
                xmlNode.Attributes[LicensingKeys.ProductInfoKeys.ProductRegion()] != null)
            {
                e.SetStartDate(m_DateParser.ParseDateOrMinValue(
                    xmlNode.Attributes[LicensingKeys.ProductInfoKeys.ProductBuild()].Value));
                e.SetEndDate(m_DateParser.ParseDateOrMinValue(
                    xmlNode.Attributes[LicensingKeys.ProductInfoKeys.ProductRegion()].Value));
            }

            // One try covers all three numbers, and each is reset just before its own parse. If
            // BID fails, Tier is 0 but Series and Sequence keep their previous values; if BMV
            // fails, Sequence keeps its previous value.
            try
            {
                e.Tier = 0;
                if (xmlNode.Attributes[LicensingKeys.ModuleKeys.BID] != null)
                {
                    if (xmlNode.Attributes[LicensingKeys.ModuleKeys.BID].Value != null)
                    {
                        e.Tier = int.Parse(xmlNode.Attributes[LicensingKeys.ModuleKeys.BID].Value);
                    }
                }
                e.Series = 0;
                if (xmlNode.Attributes[LicensingKeys.ModuleKeys.BMV] != null)
                {
                    if (xmlNode.Attributes[LicensingKeys.ModuleKeys.BMV].Value != null)
                    {
                        e.Series = int.Parse(xmlNode.Attributes[LicensingKeys.ModuleKeys.BMV].Value);
                    }
                }
                e.Sequence = 0;
                if (xmlNode.Attributes[LicensingKeys.ModuleKeys.BSV] != null)
                {
                    if (xmlNode.Attributes[LicensingKeys.ModuleKeys.BSV].Value != null)
                    {
                        e.Sequence = int.Parse(xmlNode.Attributes[LicensingKeys.ModuleKeys.BSV].Value);
                    }
                }
            }
            catch (Exception ex)
            {
            }

            e.UserCount = _Users;
            // Users are preselected only when Tier is 0: Users="5" with no BID gives SelectedUsers
            // 5, while BID="2" gives 0.
            if (e.Tier == 0)
            {
                e.SelectedUsers = e.UserCount;
            }
            else
            {
                e.SelectedUsers = 0;
            }
            // Every child node, not only elements, becomes a component, so each one must carry ID,
            // MV and SV; children are appended to whatever e.Children already holds.
            e.IsEnabled = xmlNode.HasChildNodes;
            if (e.IsEnabled)
            {
                for (int i = 0; i < xmlNode.ChildNodes.Count; i++)
                {
                    ProductNode _Component = new ProductNode();
                    _Component.Parent = e;
                    _Component.Node = xmlNode.ChildNodes[i];
                    _Component.Year = int.Parse(xmlNode.ChildNodes[i].Attributes[LicensingKeys.ModuleKeys.ID].Value);
                    _Component.Month = int.Parse(xmlNode.ChildNodes[i].Attributes[LicensingKeys.ModuleKeys.MV].Value);
                    _Component.Day = int.Parse(xmlNode.ChildNodes[i].Attributes[LicensingKeys.ModuleKeys.SV].Value);
                    // Each child is named through the report provider by its ID value, takes the
                    // parent's dates, and takes its type from the parent's Type attribute.
                    _Component.m_Name = reportProvider.GetReportTitle(_Component.Year);
                    _Component.SetStartDate(e.GetStartDate());
                    _Component.SetEndDate(e.GetEndDate());
                    _Component.Kind = LicenseType.ParseEdition(xmlNode.Attributes[LicensingKeys.ProductInfoKeys.Type].Value);
                    e.Children.Add(_Component);
                }
            }
        }

    }
}
