namespace XmlAttributeChunks {
    using System;
    using System.Text;
    using System.Collections.Generic;
    using System.Xml;

    class ChunkedAttributeReader {
        object errorLog;
        object resources;

        internal ChunkedAttributeReader(ErrorLog log) {
            errorLog = null;
            resources = null;
            InitializeRuntime();
            errorLog = (log);
            resources = new ResourceBundle();
        }

        internal bool ReadChunkedAttribute(XmlNode node, int level) {
            bool result = false;
            ASCIIEncoding encoding = new ASCIIEncoding();
            List<byte[]> chunks = new List<byte[]>();

            StringBlockList names = new StringBlockList();
            int index = 0, total = 0;
            // Chunks keep the order of this name list, not the order of attributes in the
            // document.
            for (index = 0; index < GetStringListCount(names); index++) {
                string name = names[index];
                try {
                    // The key attribute names the key material, so it is left out of the data
                    // block.
                    if (!StringEquals(name, GetAttributeKey())) {
                        bool present = (node.Attributes[name] != null);
                        if (present) {
                            string text = node.Attributes[name].Value;
                            // ASCII gives one byte per char, so the block is sized by the text
                            // length; characters outside ASCII become '?'.
                            byte[] bytes = new byte[text.Length];
                            encoding.GetBytes((char[])ToCharBuffer(text), 0, bytes.Length, bytes, 0);
                            chunks.Add(bytes);
                            total += bytes.Length;
                        }
                    }
                } catch {
                }
            }

            // Only attributes that were found count toward the total; chunks of 3 and 5 bytes give
            // an 8-byte buffer, with the second copied at offset 3.
            byte[] buffer = new byte[total];
            long offset = 0;
            for (int chunk = 0; chunk < chunks.Count; chunk++) {
                chunks[chunk].CopyTo(buffer, offset);
                offset += (chunks[chunk]).Length;
            }

            // The node must carry the key attribute, or reading its value fails here.
            string key = (string)GetNodeValue(GetAttribute(GetAttributes(node), GetAttributeKey()));
            byte[] keyData = (byte[])LookupResource(resources, key);

            if (errorLog != null)
                ReportMessage(errorLog, 104111, "");

            // Levels 5 and up try mode 1 first, and any failure falls back to mode 0.
            result = TryDecodeChunk(buffer, keyData, level >= 5 ? 1 : 0);
            if (result == false)
                result = TryDecodeChunk(buffer, keyData, 0);

            if (errorLog != null)
                ReportMessage(errorLog, 104112, "");

            return result;
        }

        internal static void InitializeRuntime() {
            Startup.AppBootstrap.Initialize();
        }
        internal static object GetAttributeKey() {
            return Keys.KeyDefaults.N8dyxnW7pw();
        }
        /// <summary>
        /// Ordinal, case-sensitive comparison; the first argument must not be null.
        /// </summary>
        internal static bool StringEquals(object first, object second) {
            bool equal = ((string)first).Equals((string)second);
            return equal;
        }
        internal static object GetAttributes(object node) {
            return ((XmlNode)node).Attributes;
        }
        internal static object GetAttribute(object attributes, object name) {
            return ((XmlAttributeCollection)attributes)[(string)name];
        }
        internal static object GetNodeValue(object node) {
            object value = ((XmlNode)node).Value;
            return value;
        }
        internal static object ToCharBuffer(object text) {
            char[] chars = ((string)text).ToCharArray();
            return chars;
        }
        internal static int GetStringListCount(object list) {
            return ((List<string>)list).Count;
        }
        internal static object LookupResource(object bundle, object key) {
            return ((ResourceBundle)bundle).MVmHaoOYiG((string)key);
        }
        internal static bool TryDecodeChunk(object data, object key, int mode) {
            return BlockCodec.HlqwHbSrpw(data, key, mode);
        }
        internal static void ReportMessage(object log, int code, object message) {
            ((ErrorLog)log).R6yVa4ZxHX(code, (string)message);
        }
    }
}
