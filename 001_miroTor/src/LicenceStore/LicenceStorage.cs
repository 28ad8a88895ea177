/*
 * Keeps one XML document of licence settings in static state, backed by a file whose path the
 * static constructor builds from the configured licence folder plus two string-table entries.
 * EnsureDocumentLoaded must run before the other members. It loads the file, or it creates and
 * saves a fresh document with a declaration and a root element. The accessors walk a list of node
 * names from the root, resolving each step with SelectSingleNode: SetAttributeValue and
 * ReplaceChildNodes create missing elements, while GetAttributeValue and SelectNodeList stop at
 * the first missing one. Edits stay in memory until SaveDocument writes the whole document back,
 * and file and XML errors are mostly swallowed.
 */
using System.IO;
using System.Xml;
using System.Collections.Generic;

namespace LicenceStore {
    internal static class LicenceStorage {
        /// <summary>
        /// Null until EnsureDocumentLoaded runs. It is shared by every member, so all callers see
        /// the same in-memory edits.
        /// </summary>
        private static XmlDocument document;

        private static string filePath;

        private static string GetFileName() {
            return ResourceStrings.StringTable.GetString(35194);
        }

        private static string GetRootNodeName() {
            return ResourceStrings.StringTable.GetString(35222);
        }

        public static string Mainframe {
            get {
                return ResourceStrings.StringTable.GetString(35238);
            }
        }

        public static string Pos {
            get {
                return ResourceStrings.StringTable.GetString(35260);
            }
        }

        public static string TreeView {
            get {
                return ResourceStrings.StringTable.GetString(31086);
            }
        }

        /// <summary>
        /// Returns the same string-table entry as GetTableViewKey.
        /// </summary>
        public static string GetTableViewName() {
            return ResourceStrings.StringTable.GetString(35270);
        }

        public static string TableView {
            get {
                return ResourceStrings.StringTable.GetString(35286);
            }
        }

        public static string GetTableViewKey() {
            return ResourceStrings.StringTable.GetString(35270);
        }

        public static string ExpLicInfo {
            get {
                return ResourceStrings.StringTable.GetString(35308);
            }
        }

        public static string LoadLicInfo {
            get {
                return ResourceStrings.StringTable.GetString(35332);
            }
        }

        public static string Path {
            get {
                return ResourceStrings.StringTable.GetString(35358);
            }
        }

        public static string DeacPath {
            get {
                return ResourceStrings.StringTable.GetString(35370);
            }
        }

        public static string DLDirBase {
            get {
                return ResourceStrings.StringTable.GetString(35390);
            }
        }

        public static string GetDownloadDirectory() {
            return ResourceStrings.StringTable.GetString(35412);
        }

        public static string GetDownloadFileName() {
            return ResourceStrings.StringTable.GetString(35428);
        }

        public static string Enable {
            get {
                return ResourceStrings.StringTable.GetString(35466);
            }
        }

        public static string GetLicencesNodeName() {
            return ResourceStrings.StringTable.GetString(3044);
        }

        public static string GetKeyAttributeName() {
            return ResourceStrings.StringTable.GetString(3056);
        }

        static LicenceStorage() {
            // Built once, on first use of the class, so later changes to the configured folder are
            // not seen here.
            filePath = Launcher.Startup2.GetConfigProvider().Licences + ResourceStrings.StringTable.GetString(30848) + GetFileName();
            document = null;
        }
        internal static void EnsureDocumentLoaded() {
            try {
                // The loop body runs exactly once, and break is its only exit.
                while (true) {
                    if (File.Exists(filePath)) {
                        document = new XmlDocument();
                        // With XmlResolver set to null, external DTDs and entities referenced by
                        // the file are not fetched.
                        document.XmlResolver = null;
                        try {
                            document.Load(filePath);
                        } catch {
                            // A file that fails to parse is discarded. The block below then builds
                            // a fresh document and overwrites that file.
                            document.RemoveAll();
                            document = null;
                        }
                    }
                    // Also reached when the file is missing. If a document was loaded earlier and
                    // the file has since gone, that earlier in-memory document is kept instead.
                    if (document == null) {
                        document = new XmlDocument();
                        XmlDeclaration declaration = document.CreateXmlDeclaration(LicenceXml.LicenceXmlBuilder.Version, LicenceXml.LicenceXmlBuilder.Encoding(), null);
                        document.AppendChild(declaration);
                        XmlElement root = document.CreateElement(GetRootNodeName());
                        document.AppendChild(root);
                        SaveDocument();
                    }
                    break;
                }
            } catch {
            }
        }
        internal static void SaveDocument() {
            try {
                document.Save(filePath);
            } catch {
            }
        }
        public static void SetAttributeValue(List<string> nodePath, string attributeName, string value) {
            // Requires a loaded document, because this dereference sits outside the try.
            XmlNode node = document.DocumentElement;
            try {
                for (int i = 0; i < nodePath.Count; i++) {
                    // Each path entry is an XPath relative to the current node, and the first
                    // match is taken. A missing step is created as an element named by that entry,
                    // so path [A, B] on an empty root yields root/A/B.
                    XmlNode child = node.SelectSingleNode(nodePath[i]);
                    if (child == null) {
                        child = document.CreateNode(XmlNodeType.Element, nodePath[i], null);
                        node.AppendChild(child);
                    }
                    node = child;
                }
                try {
                    if (node.Attributes[attributeName] != null) {
                        node.Attributes[attributeName].Value = value;
                    } else {
                        XmlAttribute attribute = document.CreateAttribute(attributeName);
                        attribute.Value = value;
                        node.Attributes.Append(attribute);
                    }
                } catch {
                    // Retries the append. A failure here reaches the outer catch, and the value is
                    // silently dropped.
                    XmlAttribute newAttribute = document.CreateAttribute(attributeName);
                    newAttribute.Value = value;
                    node.Attributes.Append(newAttribute);
                }
            } catch {
            }
        }
        public static string GetAttributeValue(List<string> nodePath, string attributeName) {
            // Entry 0 is returned whenever the document, the root, any path node or the attribute
            // is missing.
            string value = ResourceStrings.StringTable.GetString(0);
            while (true) {
                if (document == null) {
                    break;
                }
                XmlNode node = document.DocumentElement;
                if (node == null) {
                    break;
                }
                // Unlike SetAttributeValue, nothing is created here; the walk stops once a step
                // finds no node.
                for (int i = 0; i < nodePath.Count && node != null; i++) {
                    node = node.SelectSingleNode(nodePath[i]);
                }
                try {
                    value = node != null && node.Attributes[attributeName] != null ? node.Attributes[attributeName].Value : ResourceStrings.StringTable.GetString(0);
                } catch {
                }
                break;
            }
            return value;
        }

        /// <summary>
        /// Returns null, not an empty list, when any path step is missing. The xpath is evaluated
        /// relative to the final path node.
        /// </summary>
        public static XmlNodeList SelectNodeList(List<string> nodePath, string xpath) {
            XmlNodeList result = null;
            XmlNode node = document.DocumentElement;
            for (int i = 0; i < nodePath.Count && node != null; i++) {
                node = node.SelectSingleNode(nodePath[i]);
            }
            if (node != null) {
                result = node.SelectNodes(xpath);
            }
            return result;
        }

        public static void ReplaceChildNodes(List<string> nodePath, List<XmlNode> nodes) {
            XmlNode node = document.DocumentElement;
            for (int i = 0; i < nodePath.Count && node != null; i++) {
                XmlNode child = node.SelectSingleNode(nodePath[i]);
                if (child == null) {
                    child = document.CreateElement(nodePath[i]);
                    node.AppendChild(child);
                }
                node = child;
            }
            // RemoveAll clears the target node's attributes as well as its children.
            node.RemoveAll();
            // A null list leaves the target node empty.
            if (nodes != null) {
                for (int j = 0; j < nodes.Count; j++) {
                    // ImportNode with deep set to true copies each node and its subtree into this
                    // document, so nodes owned by another XmlDocument can be passed. The passed
                    // nodes themselves are not moved.
                    node.AppendChild(document.ImportNode(nodes[j], true));
                }
            }
        }
    }
}
