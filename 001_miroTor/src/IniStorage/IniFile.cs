/*
 * Reads and writes single values in an INI file through the Win32 private-profile functions,
 * passing the path stored in FilePath on every call.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace IniStorage
{
    class IniFile
    {
        
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section,
            string key, string val, string filePath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section,
                 string key, string def, StringBuilder retVal,
            int size, string filePath);
        
        public string FilePath;
        
        public IniFile(string path)
        {
            FilePath = path;
        }
        
        public void WriteValue(String section, String key, String val)
        {
            WritePrivateProfileString(section, key, val, FilePath);
        }
        
        public String ReadValue(String section, String key)
        {
            // The buffer holds 255 characters including the terminator, so longer values come back
            // cut to 254.
            StringBuilder temp = new StringBuilder(255);
            // The default passed here makes a missing section or key return an empty string.
            int i = GetPrivateProfileString(section, key, "", temp,
            255, FilePath);
            return temp.ToString();
        }
    }
}
