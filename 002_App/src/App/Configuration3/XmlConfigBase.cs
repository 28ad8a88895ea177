/*
 * Reads and writes an XML configuration file whose path comes from the licence object passed to
 * the constructor. It also has lenient helpers that read string, integer and double attributes
 * from nodes and check port numbers and four-part address strings. A subclass calls LoadDocument,
 * reads attributes through the Get and TryGet helpers, and writes changes back with SaveDocument,
 * which uses the same path. The attribute readers swallow exceptions and fall back to an empty
 * string, zero or false, so callers cannot tell a missing or malformed value from a real zero.
 * Small static wrappers at the end do the casts and framework calls the instance methods rely on.
 */
using System;
using System.Xml;
using System.Globalization;
using System.IO;

namespace App.Configuration3
{
    internal class XmlConfigBase
    {
        /// <summary>
        /// Holds the logger passed to the constructor, stored as a plain object.
        /// </summary>
        protected object Context;

        /// <summary>
        /// Holds the licence object, not a string; GetSourcePath turns it into the file path each
        /// time it is needed.
        /// </summary>
        protected object SourcePath;

        internal static object CurrentInstance;

        internal string GetDefaultPath()
        {
            string result = Localization2.ResourceLookup.RVJCSRliqt(31586);
            return result;
        }

        /// <summary>
        /// Runs the application bootstrap before any field is set, then stores the logger and
        /// licence object.
        /// </summary>
        internal XmlConfigBase(Logging.ILogger e, App.Output.ILicenceInfo l)
        {
            InitializeBase();
            Context = null;
            SourcePath = null;
            SourcePath = l;
            Context = e;
        }

        /// <summary>
        /// Returns null when the file is absent, so callers must check before reading; a file that
        /// exists but fails to parse throws from Load, since nothing here catches it.
        /// </summary>
        protected internal XmlDocument LoadDocument()
        {
            XmlDocument result = null;
            bool flag = FileExists(GetSourcePath(SourcePath));
            if (flag)
            {
                result = new XmlDocument();
                LoadFile(result, GetSourcePath(SourcePath));
            }

            return result;
        }

        protected internal void SaveDocument(XmlDocument e)
        {
            e.Save((string)GetSourcePath(SourcePath));
        }

        /// <summary>
        /// Returns an empty string both when the attribute is missing and when anything throws,
        /// including a null node.
        /// </summary>
        protected internal string GetAttributeString(XmlNode e, string l)
        {
            try
            {
                bool flag = GetAttribute(e.Attributes, l) != null;
                if (flag)
                {
                    string result = (string)GetNodeValue(GetAttribute(e.Attributes, l));
                    return result;
                }
            }
            catch
            {
            }

            return "";
        }

        /// <summary>
        /// Yields 0 for a missing attribute or unparsable text such as "abc", which callers cannot
        /// tell apart from a stored 0.
        /// </summary>
        protected internal int GetAttributeInt(XmlNode e, string l)
        {
            try
            {
                bool flag = ((XmlAttributeCollection)GetAttributes(e))[l] != null &&
                            GetNodeValue(GetAttribute(e.Attributes, l)) != null;
                if (flag)
                {
                    int result = int.Parse(((XmlNode)GetAttribute(GetAttributes(e), l)).Value);
                    return result;
                }
            }
            catch
            {
            }

            return 0;
        }

        /// <summary>
        /// On success writes the parsed value into o and returns true; on failure o keeps whatever
        /// value the caller passed in.
        /// </summary>
        protected internal bool TryGetAttributeDouble(XmlNode e, string l, ref double o)
        {
            bool result = false;
            try
            {
                bool flag = ((XmlAttributeCollection)GetAttributes(e))[l] != null &&
                            GetNodeValue(GetAttribute(e.Attributes, l)) != null;
                if (flag)
                {
                    // Parses with a fixed culture built from a resource name rather than the
                    // current thread culture, so the decimal separator does not depend on the
                    // machine's settings.
                    var item = (CultureInfo)CreateCulture(GetResourceText(3046));
                    o = ParseDouble(GetNodeValue(GetAttribute(GetAttributes(e), l)), item);
                    result = true;
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Accepts only whole numbers from 1 to 65535: "0" and "65536" fail, null or empty returns
        /// false without parsing, and text that int.Parse rejects is caught and gives false.
        /// </summary>
        protected internal bool IsValidPort(string e)
        {
            bool result = false;
            if (e != null && GetStringLength(e) != 0)
            {
                try
                {
                    int num = ParseInt(e);
                    result = num > 0 && num < 65536;
                }
                catch
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Requires at least seven characters and at least four parts after splitting on a
        /// separator from the resource table; more than four parts are allowed as long as each
        /// passes the range check.
        /// </summary>
        internal bool IsValidIpAddress(string e)
        {
            bool result = false;
            try
            {
                if (e == null || e.Length < 7)
                {
                    return result;
                }

                var separators = new[]
                {
                    (string)GetResourceText(27012)
                };
                var array = (string[])SplitString(e, separators, StringSplitOptions.None);
                if (array.Length < 4)
                {
                    return result;
                }

                result = true;
                // Stops at the first failing part, because result is part of the loop condition.
                for (int i = 0; i < array.Length && result; i++)
                {
                    result = array[i] != null && array[i].Length > 0;
                    if (!result)
                    {
                        continue;
                    }

                    try
                    {
                        int num = ParseInt(array[i]);
                        // The first part must be 1 to 255 and the rest 0 to 255, so parts 192,
                        // 168, 0, 1 pass while 0, 168, 0, 1 fails on its first part.
                        if (i == 0)
                        {
                            result = num > 0 && num < 256;
                        }
                        else
                        {
                            result = num >= 0 && num < 256;
                        }
                    }
                    catch
                    {
                        result = false;
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        internal static bool HasNoCurrentInstance() => CurrentInstance == null;

        internal static XmlConfigBase GetCurrentInstance() => (XmlConfigBase)CurrentInstance;

        internal static void InitializeBase() => Startup.AppBootstrap.Initialize();

        /// <summary>
        /// Gets the file path by calling GetVendor on the stored licence object.
        /// </summary>
        internal static object GetSourcePath(object e) => ((App.Output.ILicenceInfo)e).GetVendor();

        internal static bool FileExists(object e) => File.Exists((string)e);

        internal static void LoadFile(object e, object l) => ((XmlDocument)e).Load((string)l);

        internal static object GetAttribute(object e, object l) => ((XmlAttributeCollection)e)[(string)l];

        internal static object GetNodeValue(object e) => ((XmlNode)e).Value;

        internal static object GetAttributes(object e) => ((XmlNode)e).Attributes;

        internal static object GetResourceText(int e) => Localization2.ResourceLookup.RVJCSRliqt(e);

        internal static object CreateCulture(object e) => CultureInfo.CreateSpecificCulture((string)e);

        internal static double ParseDouble(object e, object l) => double.Parse((string)e, (IFormatProvider)l);

        internal static int GetStringLength(object e) => ((string)e).Length;

        internal static int ParseInt(object e) => int.Parse((string)e);

        internal static object SplitString(object e, object l, StringSplitOptions o) => ((string)e).Split((string[])l, o);
    }
}
