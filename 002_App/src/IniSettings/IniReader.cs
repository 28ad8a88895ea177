/*
 * Reads one integer setting through the Win32 GetPrivateProfileInt call. The file name, section
 * and key all come from Localization2.ResourceLookup.
 */
using System;
using System.Runtime.InteropServices;

namespace IniSettings
{
    internal class IniReader
    {
        [DllImport("kernel32.DLL", EntryPoint = "GetPrivateProfileInt", CharSet = CharSet.Ansi)]
        internal static extern uint GetPrivateProfileInt(string section, string key, int defaultValue, string filePath);

        internal static uint ReadCommonConfig()
        {
            uint num = 0U;
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + Localization2.ResourceLookup.GetString(2476);
            // GetPrivateProfileInt returns the default 0 when the file, section or key is missing.
            num = IniSettings.IniReader.GetPrivateProfileInt(Localization2.ResourceLookup.GetString(2548), Localization2.ResourceLookup.GetString(2560), 0, path);
            return num;
        }
    }
}
