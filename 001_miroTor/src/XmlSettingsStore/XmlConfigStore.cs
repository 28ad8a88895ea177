/*
 * Keeps licence settings in an XML file whose path comes from the licence-info object's
 * GetVersion, with one XmlDocument held in memory between calls. Load copies the file's sections
 * into a LicenceSettings object, clamping numbers and checking enumerated strings, and skips the
 * read when the file's last-write time matches the timestamp kept in ExpiryDate. SaveSettings
 * edits that same in-memory document, adding or updating the general, licence, product, SSL and
 * custom elements, and then writes it back to the same path. Sections read by Load but not written
 * by SaveSettings (timeouts, account and the rest) stay in the saved file only because the
 * document is reused. Both public paths swallow every exception.
 */
using System;
using System.Text;
using Microsoft.Win32;
using System.Xml;
using System.Globalization;
using Counters;
using LicensingContracts;
using Notifications;
using LicenceXml;
using LicenceConfiguration;
using Security;
using ResourceStrings;

namespace XmlSettingsStore
{
    /// <summary>
    /// Internal store that holds the shared document plus the two collaborators given to its
    /// constructor; one instance should be used for both Load and SaveSettings so the document
    /// carries over.
    /// </summary>
    class XmlConfigStore
    {
        #region "Constant Definition"
#pragma warning disable CS0169
        /// <summary>
        /// Element and attribute names are expression-bodied properties, so StringTable.Get runs
        /// again on every access instead of being cached.
        /// </summary>
        private string NODE_ROOT => StringTable.Get(35222);
        private string NODE_GENERAL => StringTable.Get(65052);
        private string NODE_LICENS => StringTable.Get(65084);
        private string ATTR_CODE => StringTable.Get(41428);
        private string ATTR_ID => StringTable.Get(42198);
        private string ATTR_SERIAL => StringTable.Get(65116);
        private string ATTR_LICENSE_KEY => StringTable.Get(65132);
        private string ATTR_NUM_LEVEL => StringTable.Get(65150);
        private string ATTR_COMMON_1 => StringTable.Get(65172);
        private string NODE_MAIN => StringTable.Get(65192);
        private string NODE_ALARM => StringTable.Get(65212);
        private string NODE_OPTION => StringTable.Get(65246);
        private string NODE_ARCHIVE => StringTable.Get(65282);
        private string ATTR_LEFT => StringTable.Get(65318);
        private string ATTR_TOP => StringTable.Get(65340);
        private string ATTR_RIGHT => StringTable.Get(65362);
        private string ATTR_BOTTOM => StringTable.Get(65382);
        private string ATTR_WIDTH => StringTable.Get(65400);
        private string ATTR_HEIGHT => StringTable.Get(65420);
        private string ATTR_SPACING => StringTable.Get(65432);
        private string NODE_ACCOUNT => StringTable.Get(65446);
        private string ATTR_OVERRIDE => StringTable.Get(65478);
        private string ATTR_USER_NAME => StringTable.Get(65488);
        private string ATTR_USER_PASSWORD => StringTable.Get(65496);
        private string ATTR_MODE => StringTable.Get(65504);
        private string ATTR_PROXY_USER => StringTable.Get(65522);
        private string ATTR_PROXY_PASSWORD => StringTable.Get(65544);
        private string NODE_PRODUCT => StringTable.Get(65588);
        private string ATTR_PRODUCT => StringTable.Get(65608);
        private string ATTR_COMPANY => StringTable.Get(65618);
        private string ATTR_ADDRESS => StringTable.Get(42198);
        private string ATTR_REGISTRY => StringTable.Get(65636);
        private string NODE_SSL => StringTable.Get(65648);
        private string ATTR_SSL_PROTOCOL => StringTable.Get(65684);
        private string NODE_CUSTOM => StringTable.Get(65716);
        private string ATTR_CUSTOM => StringTable.Get(65478);
#pragma warning restore CS0169
        #endregion
        #region "Member Variable"
        /// <summary>
        /// Document shared by Load and SaveSettings; it starts empty, and SaveSettings builds the
        /// root itself if nothing has been loaded yet.
        /// </summary>
        private XmlDocument xmlDoc;
        /// <summary>
        /// Supplies the settings file path through GetVersion, which is called again on every save
        /// and load.
        /// </summary>
        private ILicenseInfo Path;
        private INotificationSink FWInfo;
        #endregion
        /// <summary>
        /// Only stores the collaborators and creates an empty document; no file is touched until
        /// Load or SaveSettings runs.
        /// </summary>
        internal XmlConfigStore(ILicenseInfo licenseInfo, INotificationSink notificationSink)
        {
            this.Path = null;
            this.FWInfo = null;
            this.Path = licenseInfo;
            this.FWInfo = notificationSink;
            this.xmlDoc = new XmlDocument();
        }
        #region "Create Node functions"
        /// <summary>
        /// Builds a separate document with a declaration followed by the root element and returns
        /// it, leaving the shared document unchanged.
        /// </summary>
        internal XmlDocument CreateEmptyDocument()
        {
            XmlDocument xmlDoc = new XmlDocument();
            var declNode = xmlDoc.CreateXmlDeclaration(LicenceXmlBuilder.Version, LicenceXmlBuilder.Encoding(), null);
            xmlDoc.AppendChild(declNode);
            var rootNode = xmlDoc.CreateNode(XmlNodeType.Element, NODE_ROOT, null);
            xmlDoc.AppendChild(rootNode);
            return xmlDoc;
        }
        #endregion
        /// <summary>
        /// Updates the shared document in place and saves it to the current path; if anything
        /// throws, the catch at the end ends the method quietly and the file is not written.
        /// </summary>
        internal void SaveSettings(LicenceSettings liMaCfg)
        {
            try
            {
                string xmlPath = Path.GetVersion();
                // The declaration and root are only added when the document has no root element,
                // which happens if nothing has been loaded or saved yet.
                if (this.xmlDoc.DocumentElement == null)
                {
                    var declNode = this.xmlDoc.CreateXmlDeclaration(LicenceXmlBuilder.Version, LicenceXmlBuilder.Encoding(), null);
                    this.xmlDoc.AppendChild(declNode);
                    var rootNode = this.xmlDoc.CreateNode(XmlNodeType.Element, NODE_ROOT, null);
                    this.xmlDoc.AppendChild(rootNode);
                }
                // Each child element is found by name under its parent and created only if
                // missing, so repeated saves update one element instead of adding copies.
                XmlNode elemMain = this.xmlDoc.DocumentElement.SelectSingleNode(NODE_GENERAL);
                if (elemMain == null)
                {
                    elemMain = this.xmlDoc.CreateNode(XmlNodeType.Element, NODE_GENERAL, null);
                    this.xmlDoc.DocumentElement.AppendChild(elemMain);
                }
                XmlNode node = elemMain.SelectSingleNode(NODE_LICENS);
                if (node == null)
                {
                    node = this.xmlDoc.CreateNode(XmlNodeType.Element, NODE_LICENS, null);
                    elemMain.AppendChild(node);
                }
                if (node != null)
                {
                    try
                    {
                        // When the attribute is missing the indexer returns null, so setting Value
                        // throws; the catch then creates the attribute and appends it. The same
                        // pattern is repeated for every attribute below.
                        node.Attributes[ATTR_CODE].Value = liMaCfg.ServerOptions.Code;
                    }
                    catch
                    {
                        var attr = this.xmlDoc.CreateAttribute(ATTR_CODE);
                        attr.Value = liMaCfg.ServerOptions.Code;
                        node.Attributes.Append(attr);
                    }
                    try
                    {
                        node.Attributes[ATTR_ID].Value = liMaCfg.ServerOptions.Id;
                    }
                    catch
                    {
                        var attr = this.xmlDoc.CreateAttribute(ATTR_ID);
                        attr.Value = liMaCfg.ServerOptions.Id;
                        node.Attributes.Append(attr);
                    }
                    try
                    {
                        node.Attributes[ATTR_SERIAL].Value = liMaCfg.ServerOptions.Serial;
                    }
                    catch
                    {
                        var attr = this.xmlDoc.CreateAttribute(ATTR_SERIAL);
                        attr.Value = liMaCfg.ServerOptions.Serial;
                        node.Attributes.Append(attr);
                    }
                    // High access is written as one table string and every other mode as a second
                    // one; Load maps only the first string back to High.
                    string numLevel = "";
                    if (liMaCfg.ServerOptions.Access == AccessModes.AccessMode.High)
                        numLevel = StringTable.Get(29498);
                    else
                        numLevel = StringTable.Get(29510);
                    try
                    {
                        node.Attributes[ATTR_NUM_LEVEL].Value = numLevel;
                    }
                    catch
                    {
                        var attr = this.xmlDoc.CreateAttribute(ATTR_NUM_LEVEL);
                        attr.Value = numLevel;
                        node.Attributes.Append(attr);
                    }
                }
                XmlNode elemProduct = elemMain.SelectSingleNode(NODE_PRODUCT);
                if (elemProduct == null)
                {
                    elemProduct = this.xmlDoc.CreateNode(XmlNodeType.Element, NODE_PRODUCT, null);
                    elemMain.AppendChild(elemProduct);
                }
                if (elemProduct != null)
                {
                    try
                    {
                        elemProduct.Attributes[ATTR_PRODUCT].Value = liMaCfg.ProductName;
                    }
                    catch
                    {
                        var attr = this.xmlDoc.CreateAttribute(ATTR_PRODUCT);
                        attr.Value = liMaCfg.ProductName;
                        elemProduct.Attributes.Append(attr);
                    }
                    try
                    {
                        elemProduct.Attributes[ATTR_COMPANY].Value = liMaCfg.CompanyName;
                    }
                    catch
                    {
                        var attr = this.xmlDoc.CreateAttribute(ATTR_COMPANY);
                        attr.Value = liMaCfg.CompanyName;
                        elemProduct.Attributes.Append(attr);
                    }
                    try
                    {
                        elemProduct.Attributes[ATTR_ADDRESS].Value = liMaCfg.CompanyAddress;
                    }
                    catch
                    {
                        var attr = this.xmlDoc.CreateAttribute(ATTR_ADDRESS);
                        attr.Value = liMaCfg.CompanyAddress;
                        elemProduct.Attributes.Append(attr);
                    }
                    try
                    {
                        elemProduct.Attributes[ATTR_REGISTRY].Value = liMaCfg.RegistryPath;
                    }
                    catch
                    {
                        var attr = this.xmlDoc.CreateAttribute(ATTR_REGISTRY);
                        attr.Value = liMaCfg.RegistryPath;
                        elemProduct.Attributes.Append(attr);
                    }
                }
                // When the server and proxy security values match, any SSL element is removed, so
                // no protocol is stored; otherwise the element is created if needed and the
                // protocol is written.
                if (liMaCfg.ServerSecurity == liMaCfg.ProxySecurity)
                {
                    XmlNode elemSSL = elemMain.SelectSingleNode(NODE_SSL);
                    if (elemSSL != null)
                    {
                        elemMain.RemoveChild(elemSSL);
                    }
                }
                else
                {
                    XmlNode elemSSL = elemMain.SelectSingleNode(NODE_SSL);
                    if (elemSSL == null)
                    {
                        elemSSL = this.xmlDoc.CreateNode(XmlNodeType.Element, NODE_SSL, null);
                        elemMain.AppendChild(elemSSL);
                    }
                    string protocol = "";
                    // Only TLS12 gets its own string; every other protocol value is written as the
                    // second string, which Load reads back as ALLTLS.
                    if (liMaCfg.ServerSecurity == SslProtocol.TLS12)
                        protocol = StringTable.Get(65758);
                    else
                        protocol = StringTable.Get(65772);
                    // An element with exactly one attribute is treated as already holding the
                    // protocol attribute and has it overwritten; with any other count, a new
                    // attribute is appended.
                    if (elemSSL.Attributes.Count == 1)
                    {
                        elemSSL.Attributes[ATTR_SSL_PROTOCOL].Value = protocol;
                    }
                    else
                    {
                        var attr = this.xmlDoc.CreateAttribute(ATTR_SSL_PROTOCOL);
                        attr.Value = protocol;
                        elemSSL.Attributes.Append(attr);
                    }
                }

                // A null or empty custom licence removes the custom element entirely, so Load
                // leaves CustomLicence unchanged for that case instead of reading an empty value.
                if (liMaCfg.CustomLicence == null || liMaCfg.CustomLicence.Length == 0)
                {
                    XmlNode nodeCustom = elemMain.SelectSingleNode(NODE_CUSTOM);
                    if (nodeCustom != null)
                    {
                        elemMain.RemoveChild(nodeCustom);
                    }
                }
                else
                {
                    XmlNode nodeCustom = elemMain.SelectSingleNode(NODE_CUSTOM);
                    if (nodeCustom == null)
                    {
                        nodeCustom = this.xmlDoc.CreateNode(XmlNodeType.Element, NODE_CUSTOM, null);
                        elemMain.AppendChild(nodeCustom);
                    }
                    if (nodeCustom.Attributes.Count == 1)
                    {
                        nodeCustom.Attributes[ATTR_CUSTOM].Value = liMaCfg.CustomLicence;
                    }
                    else
                    {
                        var attr = this.xmlDoc.CreateAttribute(ATTR_CUSTOM);
                        attr.Value = liMaCfg.CustomLicence;
                        nodeCustom.Attributes.Append(attr);
                    }
                }
                // The document is saved without updating ExpiryDate, so the new write time will
                // differ from the stored one and the next Load rereads the file.
                this.xmlDoc.Save(xmlPath);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Fills the given settings from the file, section by section; a section that is missing
        /// leaves its fields unchanged. An exception stops the read partway, and ExpiryDate is not
        /// updated, so the next call tries again.
        /// </summary>
        internal void Load(LicenceSettings _liMaCfg)
        {
            try
            {
                // The loop runs once and only works as a block that break can leave early; every
                // path through it ends in break.
                while (true)
                {
                    string xmlPath = Path.GetVersion();
                    if (!System.IO.File.Exists(xmlPath))
                    {
                        break;
                    }
                    // ExpiryDate works here as the write time of the last file that was read
                    // successfully; if the time matches, the file is treated as unchanged and
                    // nothing is reloaded.
                    DateTime fileTime = System.IO.File.GetLastWriteTime(xmlPath);
                    if (fileTime == _liMaCfg.ExpiryDate)
                    {
                        break;
                    }
                    // Loading replaces the whole shared document, so edits from SaveSettings that
                    // were never saved are lost at this point.
                    this.xmlDoc.Load(xmlPath);
                    XmlNode elemMain = this.xmlDoc.DocumentElement.SelectSingleNode(NODE_GENERAL);
                    XmlNode node = null;
                    // Every lookup below checks elemMain for null because a file without the
                    // general element still loads; all its sections are then skipped.
                    node = (elemMain != null ? elemMain.SelectSingleNode(NODE_LICENS) : null);
                    if (node != null)
                    {
                        _liMaCfg.ServerOptions.Code = GetAttribute(node, ATTR_CODE);
                        _liMaCfg.ServerOptions.Id = GetAttribute(node, ATTR_ID);
                        _liMaCfg.ServerOptions.Serial = GetAttribute(node, ATTR_SERIAL);
                        string numLevel = GetAttribute(node, ATTR_NUM_LEVEL);
                        if (numLevel.Equals(StringTable.Get(29498)))
                            _liMaCfg.ServerOptions.Access = AccessModes.AccessMode.High;
                        else
                            _liMaCfg.ServerOptions.Access = AccessModes.AccessMode.Low;
                        _liMaCfg.ContactName = GetAttribute(node, ATTR_COMMON_1);

                        double version = 0d;
                        // BackoffFactor only changes when the attribute parses and is positive;
                        // for example "0" or "abc" keeps the earlier value, while "1.5" sets it to
                        // 1.5.
                        if (TryGetDoubleAttribute(node, ATTR_LICENSE_KEY, ref version))
                        {
                            if (version > 0d)
                            {
                                _liMaCfg.BackoffFactor = version;
                            }
                        }
                    }

                    // Each timeout section fills its snapshot object, using the matching live
                    // timeouts object as fallback and upper bound.
                    node = (elemMain != null ? elemMain.SelectSingleNode(NODE_ALARM) : null);
                    if (node != null)
                        LoadTimeouts(node, _liMaCfg.PrimaryTimeoutsSnapshot, _liMaCfg.PrimaryTimeouts);
                    node = (elemMain != null ? elemMain.SelectSingleNode(NODE_OPTION) : null);
                    if (node != null)
                        LoadTimeouts(node, _liMaCfg.FallbackTimeoutsSnapshot, _liMaCfg.FallbackTimeouts);
                    node = (elemMain != null ? elemMain.SelectSingleNode(NODE_ARCHIVE) : null);
                    if (node != null)
                        LoadTimeouts(node, _liMaCfg.ArchiveTimeoutsSnapshot, _liMaCfg.ArchiveTimeouts);

                    node = (elemMain != null ? elemMain.SelectSingleNode(NODE_ACCOUNT) : null);
                    if (node != null)
                    {
                        _liMaCfg.OverrideLicence = GetAttribute(node, ATTR_OVERRIDE);
                        _liMaCfg.UserName = GetAttribute(node, ATTR_USER_NAME);
                        _liMaCfg.Password = GetAttribute(node, ATTR_USER_PASSWORD);
                        // An empty mode attribute keeps the current Mode, while the other account
                        // fields are overwritten, with an empty string when the attribute is
                        // missing.
                        string mode = GetAttribute(node, ATTR_MODE);
                        if (mode.Length > 0)
                            _liMaCfg.Mode = mode;
                        _liMaCfg.ProxyUser = GetAttribute(node, ATTR_PROXY_USER);
                        _liMaCfg.ProxyPassword = GetAttribute(node, ATTR_PROXY_PASSWORD);
                    }

                    node = (elemMain != null ? elemMain.SelectSingleNode(StringTable.Get(6668)) : null);
                    if (node != null)
                    {
                        string level = GetAttribute(node, StringTable.Get(65788));
                        // A missing or empty attribute gives true, an exact match with the table
                        // string gives false, and any other value gives true.
                        _liMaCfg.IsActivated = (level.Length == 0 ? 1 : level.Equals(StringTable.Get(21834)) ? 0 : 1) != 0;
                    }
                    node = (elemMain != null ? elemMain.SelectSingleNode(NODE_PRODUCT) : null);
                    if (node != null)
                    {
                        _liMaCfg.ProductName = GetAttribute(node, ATTR_PRODUCT);
                        _liMaCfg.CompanyName = GetAttribute(node, ATTR_COMPANY);
                        _liMaCfg.CompanyAddress = GetAttribute(node, ATTR_ADDRESS);
                        _liMaCfg.RegistryPath = GetAttribute(node, ATTR_REGISTRY);
                        // Any product name outside the three accepted table strings, an empty one
                        // included, is replaced by the first of them.
                        if (!_liMaCfg.ProductName.Equals(StringTable.Get(21834)) && !_liMaCfg.ProductName.Equals(StringTable.Get(21840)) && !_liMaCfg.ProductName.Equals(StringTable.Get(21882)))
                        {
                            _liMaCfg.ProductName = StringTable.Get(21834);
                        }
                        // The registry path accepts only two table strings; anything else falls
                        // back to the first.
                        if (!_liMaCfg.RegistryPath.Equals(StringTable.Get(21834)) && !_liMaCfg.RegistryPath.Equals(StringTable.Get(21840)))
                        {
                            _liMaCfg.RegistryPath = StringTable.Get(21834);
                        }
                    }
                    node = (elemMain != null ? elemMain.SelectSingleNode(NODE_SSL) : null);
                    if (node != null)
                    {
                        string protocol = GetAttribute(node, ATTR_SSL_PROTOCOL);
                        try
                        {
                            // Only the exact TLS12 string selects TLS12; every other value, empty
                            // included, selects ALLTLS.
                            if (protocol.Equals(StringTable.Get(65758)))
                                _liMaCfg.ServerSecurity = SslProtocol.TLS12;
                            else
                                _liMaCfg.ServerSecurity = SslProtocol.ALLTLS;
                        }
                        catch
                        {

                        }
                    }

                    node = (elemMain != null ? elemMain.SelectSingleNode(NODE_CUSTOM) : null);
                    if (node != null)
                    {
                        _liMaCfg.CustomLicence = GetAttribute(node, ATTR_CUSTOM);
                    }

                    node = (elemMain != null ? elemMain.SelectSingleNode(StringTable.Get(65800)) : null);
                    if (node != null)
                    {
                        // An empty attribute leaves GraceDays unchanged; a number is clamped to 0
                        // through 23, so "30" gives 23 and "-5" gives 0.
                        string hour = GetAttribute(node, StringTable.Get(65820));
                        if (hour != "")
                        {
                            // TryParse writes GraceDays directly and stores 0 on failure, which
                            // the else branch then replaces with 11; for example "abc" gives 11.
                            if (int.TryParse(hour, out _liMaCfg.GraceDays))
                            {
                                if (_liMaCfg.GraceDays < 0) _liMaCfg.GraceDays = 0;
                                if (_liMaCfg.GraceDays > 23) _liMaCfg.GraceDays = 23;
                            }
                            else
                            {
                                _liMaCfg.GraceDays = 11;
                            }
                        }
                    }

                    node = (elemMain != null ? elemMain.SelectSingleNode(StringTable.Get(65826)) : null);
                    if (node != null)
                    {
                        // Same scheme as above with a range of 1 to 90: "0" gives 1, "120" gives
                        // 90, text that cannot be parsed gives 90, and an empty attribute leaves
                        // WarningDays unchanged.
                        string value = GetAttribute(node, StringTable.Get(504));
                        if (value != "")
                        {
                            if (int.TryParse(value, out _liMaCfg.WarningDays))
                            {
                                if (_liMaCfg.WarningDays < 1) _liMaCfg.WarningDays = 1;
                                if (_liMaCfg.WarningDays > 90) _liMaCfg.WarningDays = 90;
                            }
                            else
                            {
                                _liMaCfg.WarningDays = 90;
                            }
                        }
                    }

                    // The server address check runs only after every section has been applied, so
                    // it sees the fully loaded settings.
                    _liMaCfg.ValidateServerAddress();

                    // The write time is stored only after a load that did not throw, so a read
                    // that fails partway is repeated next time.
                    _liMaCfg.ExpiryDate = fileTime;
                    break;
                }
            }
            catch
            {
            }
        }
        #region "common functions"
        /// <summary>
        /// Reads seven integers into setup and replaces any value that is out of range with the
        /// matching value from min. Each value must be above zero and no larger than the min value.
        /// Left must be above 10.
        /// </summary>
        private void LoadTimeouts(XmlNode node, Metrics2 setup, Metrics2 min)
        {
            setup.Left = GetIntAttribute(node, ATTR_LEFT);
            setup.Top = GetIntAttribute(node, ATTR_TOP);
            setup.Right = GetIntAttribute(node, ATTR_RIGHT);
            setup.Bottom = GetIntAttribute(node, ATTR_BOTTOM);
            setup.Width = GetIntAttribute(node, ATTR_WIDTH);
            setup.Height = GetIntAttribute(node, ATTR_HEIGHT);
            setup.Spacing = GetIntAttribute(node, ATTR_SPACING);
            // A missing or unparsable attribute arrives here as 0 and so always falls back; for
            // example Width 500 with min.Width 400 becomes 400, and Left 10 becomes min.Left.
            if (setup.Left <= 10 || setup.Left > min.Left) setup.Left = min.Left;
            if (setup.Top <= 0 || setup.Top > min.Top) setup.Top = min.Top;
            if (setup.Right <= 0 || setup.Right > min.Right) setup.Right = min.Right;
            if (setup.Bottom <= 0 || setup.Bottom > min.Bottom) setup.Bottom = min.Bottom;
            if (setup.Width <= 0 || setup.Width > min.Width) setup.Width = min.Width;
            if (setup.Height <= 0 || setup.Height > min.Height) setup.Height = min.Height;
            if (setup.Spacing <= 0 || setup.Spacing > min.Spacing) setup.Spacing = min.Spacing;
        }
        /// <summary>
        /// Returns the attribute's text, or an empty string when the attribute is missing or
        /// reading it throws, so callers can call Length and Equals without null checks.
        /// </summary>
        private string GetAttribute(XmlNode node, string attrName)
        {
            try
            {
                if (node.Attributes[attrName] != null)
                    return node.Attributes[attrName].Value;
            }
            catch
            { }
            return "";
        }
        /// <summary>
        /// Returns 0 for a missing attribute and for text that int.Parse rejects, such as "12.5" or
        /// a value too large for an int; LoadTimeouts treats that 0 as a value to replace.
        /// </summary>
        private int GetIntAttribute(XmlNode node, string attrName)
        {
            try
            {
                if (node.Attributes[attrName] != null && node.Attributes[attrName].Value != null)
                {
                    return int.Parse(node.Attributes[attrName].Value);
                }
            }
            catch
            { }
            return 0;
        }
        /// <summary>
        /// Returns true only when the attribute exists and parses; val keeps the caller's value
        /// when parsing fails because the assignment comes after Parse returns.
        /// </summary>
        private bool TryGetDoubleAttribute(XmlNode node, string attrName, ref double val)
        {
            bool bResult = false;
            try
            {
                if (node.Attributes[attrName] != null && node.Attributes[attrName].Value != null)
                {
                    CultureInfo ci = CultureInfo.CreateSpecificCulture(StringTable.Get(974));
                    // Parsing uses a fixed culture built from a table string instead of the
                    // current thread culture, so the decimal separator does not change with the
                    // machine's regional settings.
                    val = double.Parse(node.Attributes[attrName].Value, ci);
                    bResult = true;
                }
            }
            catch
            {
            }
            return bResult;
        }
        #endregion
    }
}
