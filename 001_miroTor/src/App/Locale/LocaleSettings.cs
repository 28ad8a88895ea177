/*
 * Sets the current thread's UI culture from a language ID stored as an integer in an INI-style
 * file under the common application data folder. ReadConfigLcid reads that value through
 * GetPrivateProfileInt. SetCulture maps seven known IDs to culture names and leaves the culture
 * unchanged for any other value, including the 0 returned when the file or key is absent.
 * ReadRegistryLcid reads the same value name from the registry, stored there as a hexadecimal
 * string.
 */
using Microsoft.Win32;
using ResourceStrings;
using Startup;
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;

namespace App.Locale
{
    internal class LocaleSettings
    {
        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        private static extern uint GetPrivateProfileInt(string appName, string keyName, int defaultValue, string fileName);

        public static void SetCulture()
        {
            uint lcid = ReadConfigLcid();
            string text = null;
            switch (lcid)
            {
                case 1031u:
                    text = StringTable.Cjvtf0fWIq(2580);
                    break;
                case 1033u:
                    text = StringTable.Cjvtf0fWIq(974);
                    break;
                case 1041u:
                    text = StringTable.Cjvtf0fWIq(2588);
                    break;
                case 1036u:
                    text = StringTable.Cjvtf0fWIq(2596);
                    break;
                case 2052u:
                    text = StringTable.Cjvtf0fWIq(2604);
                    break;
                case 1028u:
                    text = StringTable.Cjvtf0fWIq(2618);
                    break;
                case 1049u:
                    text = StringTable.Cjvtf0fWIq(2632);
                    break;
            }
            if (text != null)
            {
                // Only the calling thread's UI culture changes, so resource lookups on other
                // threads are not affected.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(text);
            }
        }

        internal static uint ReadRegistryLcid()
        {
            int num = 0;
            object value = Registry.GetValue(StringTable.Cjvtf0fWIq(36170), StringTable.Cjvtf0fWIq(2560), 0);
            // A null here means the registry key is absent, and the method returns 0.
            if (value != null)
            {
                try
                {
                    // The value is parsed as hexadecimal, so "409" gives 1033. A missing value
                    // falls back to the default 0, which gives "0" and so 0. An unparsable string
                    // is swallowed and also returns 0.
                    num = Convert.ToInt32(value.ToString(), 16);
                }
                catch
                {
                }
            }
            return (uint)num;
        }

        internal static uint ReadConfigLcid()
        {
            string text = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + StringTable.Cjvtf0fWIq(2476);
            // GetPrivateProfileInt returns the default 0 when the file, section or key is missing.
            return GetPrivateProfileInt(StringTable.Cjvtf0fWIq(2548), StringTable.Cjvtf0fWIq(2560), 0, text);
        }

        public LocaleSettings()
        {
            AppBootstrap.Initialize();
        }
    }
}
