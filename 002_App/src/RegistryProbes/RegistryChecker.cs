/*
 * Reads and writes application settings in the Windows registry: yes/no flags, strings from either
 * registry view, a hexadecimal counter, a daily file path, and text stored as encoded bytes. Key
 * paths, value names and comparison strings all come from StringTable by number, so every check
 * compares a stored value against a table entry rather than a literal. Most probes open keys
 * read-only, swallow exceptions and fall back to a fixed default. The per-user writers create
 * their key when it is missing. Optional notices go to the sink given to the constructor, and the
 * counter interface is served by ReadHexFlag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using Microsoft.Win32;
using System.Security.AccessControl;
using System.Security.Principal;
using System.IO;

using StringTable = Localization2.ResourceLookup;

namespace RegistryProbes
{
    class RegistryChecker : Counters2.ICounter
    {
        /// <summary>
        /// Receiver for progress and error notices; it may be null, in which case every PostNotice
        /// call is skipped by the null-conditional operator.
        /// </summary>
        private Notifications.INotificationSink _notices;
        /// <summary>
        /// The count is not cached: each call reads the registry again through ReadHexFlag.
        /// </summary>
        int Counters2.ICounter.GetCount() { return ReadHexFlag(); }

        internal RegistryChecker(Notifications.INotificationSink notices)
        {



            _notices = null;

            _notices = notices;


        }
        /// <summary>
        /// Paths are looked up on every call; BaseKeyPath, CredentialKeyPath and DefaultKeyPath all
        /// request table entry 62876, so the credential pair is written to the same key path the
        /// flag probes read.
        /// </summary>
        internal string BaseKeyPath() { return (StringTable.GetString(62876)); }
        internal string ProtectedKeyPath() { return (StringTable.GetString(62958)); }
        internal string ProductKeyPath() { return (StringTable.GetString(63036)); }
        internal string CredentialKeyPath() { return (StringTable.GetString(62876)); }
        internal string DefaultKeyPath() { return (StringTable.GetString(62876)); }
        internal string LicenceKeyPath() { return (StringTable.GetString(63132)); }


        /// <summary>
        /// Defaults to true, so a missing key, a missing value, a value of another type or any
        /// exception all leave it true; only a matching string value decides, giving true when it
        /// equals entry 21840 and false otherwise.
        /// </summary>
        internal bool IsMachineDisabled()
        {
            RegistryKey rk = null;
            bool result = true;
            try
            {
                rk = Registry.LocalMachine.OpenSubKey(BaseKeyPath(), RegistryKeyPermissionCheck.ReadSubTree,
                                           RegistryRights.ExecuteKey);


                if (rk != null)
                {
                    object value = rk.GetValue(StringTable.GetString(63908));
                    // The value's runtime type name is compared with entry 33530 before the cast,
                    // so only values of that type reach the string comparison; the same guard
                    // recurs in every reader below.
                    if (value != null)
                        if (value.GetType().Name.Equals(StringTable.GetString(33530)))
                            result = ((string)value).Equals(StringTable.GetString(21840));

                    rk.Close();
                }
            }
            catch
            {
            }


            return result;
        }
        /// <summary>
        /// Only checks that the per-user key built from id exists; it is opened read-only and
        /// closed at once, and no value is read. There is no try block, so errors from OpenSubKey
        /// reach the caller.
        /// </summary>
        internal bool HasUserProfileKey(int id)
        {
            bool result = false;
            string keyPath = string.Format(StringTable.GetString(63920), id);
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(keyPath, RegistryKeyPermissionCheck.ReadSubTree,
                                               RegistryRights.ExecuteKey);
            if (rk != null)
            {
                rk.Close();
                result = true;


            }
            return result;

        }
        /// <summary>
        /// Same pattern as IsMachineDisabled but with a false default: only a string value equal to
        /// entry 21840 under the machine key yields true.
        /// </summary>
        internal bool HasMachineOptOut()
        {
            RegistryKey rk = null;
            bool result = false;
            try
            {
                rk = Registry.LocalMachine.OpenSubKey(BaseKeyPath(), RegistryKeyPermissionCheck.ReadSubTree,
                                           RegistryRights.ExecuteKey);


                if (rk != null)
                {
                    object value = rk.GetValue(StringTable.GetString(63944));
                    if (value != null)
                        if (value.GetType().Name.Equals(StringTable.GetString(33530)))
                            result = ((string)value).Equals(StringTable.GetString(21840));

                    rk.Close();
                }
            }
            catch
            {
            }


            return result;
        }
        /// <summary>
        /// Identical to HasMachineOptOut except for the value name that is read.
        /// </summary>
        internal bool HasMachineOverride()
        {
            RegistryKey rk = null;
            bool result = false;
            try
            {
                rk = Registry.LocalMachine.OpenSubKey(BaseKeyPath(), RegistryKeyPermissionCheck.ReadSubTree,
                                           RegistryRights.ExecuteKey);


                if (rk != null)
                {
                    object value = rk.GetValue(StringTable.GetString(63982));
                    if (value != null)
                        if (value.GetType().Name.Equals(StringTable.GetString(33530)))
                            result = ((string)value).Equals(StringTable.GetString(21840));

                    rk.Close();
                }
            }
            catch
            {
            }


            return result;
        }

        /// <summary>
        /// Starts at true and turns false once a view holds the value as a string equal to entry
        /// 21834; a view without the value leaves the previous result unchanged. On 64-bit Windows
        /// the 32-bit view is read only while the result is still true, so true means neither view
        /// matched; for example, a missing 64-bit value plus a matching 32-bit value gives false.
        /// </summary>
        internal bool IsAbsentAcrossViews()
        {
            bool result = true;
            string value = "";
            string valueName = StringTable.GetString(64014);


            // This tests the operating system, not the process, so a 32-bit process on 64-bit
            // Windows still reads both views explicitly.
            if (Environment.Is64BitOperatingSystem)
            {

                // Notice codes 109024 to 109029 trace each step; the formatted ones carry the
                // result so far as text.
                _notices?.PostNotice(109024, StringTable.GetString(64042));
                value = ReadRegistryString(RegistryView.Registry64, BaseKeyPath(), valueName);

                if (value != null)
                    result = !value.Equals(StringTable.GetString(21834));

                _notices?.PostNotice(109025, string.Format(StringTable.GetString(64146), result.ToString()));

                if (result)
                {
                    _notices?.PostNotice(109026, StringTable.GetString(64200));

                    value = ReadRegistryString(RegistryView.Registry32, BaseKeyPath(), valueName);

                    if (value != null)
                        result = !value.Equals(StringTable.GetString(21834));

                    _notices?.PostNotice(109027, string.Format(StringTable.GetString(64304), result.ToString()));
                }

            }
            else
            {
                // A 32-bit system has only one view, read through the process default.
                _notices?.PostNotice(109028, StringTable.GetString(63740));
                value = ReadRegistryString(RegistryView.Default, BaseKeyPath(), valueName);

                if (value != null)
                    result = !value.Equals(StringTable.GetString(21834));

                _notices?.PostNotice(109029, string.Format(StringTable.GetString(64304), result.ToString()));

            }

            return (result);
        }
        /// <summary>
        /// Returns the string stored under valueName in HKEY_LOCAL_MACHINE, or null when the key or
        /// value is missing, the value has another type, or anything throws; a throw also posts
        /// notice 109030 naming the view and path.
        /// </summary>
        internal string ReadRegistryString(RegistryView view, string keyPath, string valueName)
        {
            string result = null;
            RegistryKey baseKey = null;
            RegistryKey rk = null;

            try
            {
                // Registry.LocalMachine follows the calling process's bitness; explicit views go
                // through OpenBaseKey, so a 32-bit process can reach the 64-bit view and the
                // reverse.
                if (view == RegistryView.Default)
                {
                    rk = Registry.LocalMachine.OpenSubKey(keyPath,
                              RegistryKeyPermissionCheck.ReadSubTree,
                                               RegistryRights.ExecuteKey);
                }
                else
                {
                    baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view);

                    rk = baseKey.OpenSubKey(keyPath,
                                RegistryKeyPermissionCheck.ReadSubTree,
                                               RegistryRights.ExecuteKey);

                }

                if (rk != null)
                {
                    object value = rk.GetValue(valueName);
                    if (value != null)
                        if (value.GetType().Name.Equals(StringTable.GetString(33530)))
                        {
                            result = (string)value;
                        }
                }
            }
            catch (Exception)
            {
                _notices?.PostNotice(109030, string.Format(StringTable.GetString(64358), view.ToString(), keyPath));
            }

            // Both handles are closed after the try, so they are released on success and after a
            // caught failure alike; baseKey stays null on the Default path.
            if (rk != null) rk.Close();
            if (baseKey != null) baseKey.Close();

            return (result);
        }

        /// <summary>
        /// Reads a file path from keyPath and returns it only if a file can be made ready there
        /// today. An existing file created on an earlier date is deleted and recreated empty, a
        /// file created today is kept with its content, and a missing one is created. Any failure
        /// to read the value or create the file gives null.
        /// </summary>
        internal string ResolveDailyFilePath(string keyPath)
        {
            string path = null;
            RegistryKey rk = null;
            // The loop stops as soon as a key opens, so the machine key (pass 1) is tried only
            // when the current user's key could not be opened.
            for (int pass = 0; pass < 2 && rk == null; pass++)
            {
                if (pass == 0)
                {
                    try
                    {
                        rk = Registry.CurrentUser.OpenSubKey(keyPath,
                                   RegistryKeyPermissionCheck.ReadSubTree,
                                               RegistryRights.ExecuteKey);
                    }
                    catch
                    {

                    }
                }
                else
                    if (pass == 1)
                {
                    try
                    {
                        rk = Registry.LocalMachine.OpenSubKey(keyPath,
                                   RegistryKeyPermissionCheck.ReadSubTree,
                                               RegistryRights.ExecuteKey);
                    }
                    catch
                    {
                    }
                }
            }

            if (rk != null)
            {
                try
                {
                    object value = rk.GetValue(StringTable.GetString(64404));
                    if (value != null)
                        if (value.GetType().Name.Equals(StringTable.GetString(33530)))
                        {
                            path = value.ToString();
                        }

                    // 
                    // Check the ability to write a file
                    // 
                    if (path != null)
                        if (path.Length > 0)
                        {
                            FileStream stream;
                            DateTime today;
                            DateTime created;

                            try
                            {
                                bool create = true;
                                if (File.Exists(path))
                                {
                                    create = false;
                                    // Dates are compared in local time without the time of day: a
                                    // file created yesterday at 23:59 counts as older and is
                                    // replaced, while one created today at 00:01 is kept.
                                    today = DateTime.Now.Date;
                                    created = File.GetCreationTime(path).Date;

                                    // File was not created today
                                    if (created < today)
                                    {
                                        File.Delete(path);
                                        create = true;
                                    }
                                }
                                if (create)
                                {
                                    // File.Create creates or truncates, and the stream is closed
                                    // at once, so only an empty file is left behind.
                                    stream = File.Create(path);
                                    if (stream != null)
                                    {
                                        stream.Close();
                                    }
                                    else
                                    {
                                        path = null;
                                    }
                                }
                            }
                            catch
                            {
                                // Any IO or permission failure drops the path, so callers get null
                                // rather than a location they cannot write.
                                path = null;
                            }
                        }




                }
                catch
                {
                }
                finally
                {
                    // The finally closes the key whether reading the value succeeds or throws.
                    rk.Close();
                }
            }

            return (path);
        }
        /// <summary>
        /// Returns true when the base key holds a string equal to entry 21840 under value 64422.
        /// The current user's key wins whenever it opens, even if it lacks the value, so the
        /// machine key is consulted only when no per-user key can be opened.
        /// </summary>
        internal bool IsFlagSetAnyHive()
        {
            bool result = false;
            RegistryKey rk = null;
            for (int pass = 0; pass < 2 && rk == null; pass++)
            {
                if (pass == 0)
                {
                    try
                    {
                        rk = Registry.CurrentUser.OpenSubKey(BaseKeyPath(),
                                   RegistryKeyPermissionCheck.ReadSubTree,
                                               RegistryRights.ExecuteKey);
                    }
                    catch
                    {
                    }
                }
                else
                    if (pass == 1)
                {
                    try
                    {
                        rk = Registry.LocalMachine.OpenSubKey(BaseKeyPath(),
                                   RegistryKeyPermissionCheck.ReadSubTree,
                                               RegistryRights.ExecuteKey);
                    }
                    catch
                    {
                    }
                }
            }

            try
            {
                if (rk != null)
                {
                    object value = rk.GetValue(StringTable.GetString(64422));
                    if (value != null)
                        if (value.GetType().Name.Equals(StringTable.GetString(33530)))
                        {
                            string text = value.ToString();
                            result = (text.Equals(StringTable.GetString(21840)));
                        }
                }
            }
            catch
            {
            }


            return (result);
        }
        /// <summary>
        /// The body runs once; the while/break shape only scopes the single read. Registry.GetValue
        /// takes a full key name including the hive. It returns null when the key is missing, or
        /// the supplied default 0 when the value is missing, and that 0 then parses to 0.
        /// </summary>
        internal int ReadHexFlag()
        {
            int flag = 0;
            while (true)
            {
                if (flag == 0)
                {
                    object value = null;
                    try
                    {
                        value = Registry.GetValue(StringTable.GetString(36170), StringTable.GetString(2560),
                                         0);
                    }
                    catch
                    {
                    }

                    if (value != null)
                    {
                        try
                        {
                            // The text is parsed as hexadecimal, so a stored "1F" gives 31, and a
                            // DWORD 16 is read through its decimal text "16" and becomes 22; text
                            // that is not valid hexadecimal is caught and leaves 0.
                            flag = Convert.ToInt32(value.ToString(), 16);
                        }
                        catch
                        {
                        }
                    }
                }

                break;
            }

            return (flag);
        }
        /// <summary>
        /// Returns the decoded per-user text, or an empty string when the key or value is missing
        /// or the value is not a byte array, because the failing cast is caught.
        /// </summary>
        internal string LoadProtectedText()
        {
            string text = "";
            try
            {
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(BaseKeyPath(),
                           RegistryKeyPermissionCheck.ReadSubTree,
                                               RegistryRights.ExecuteKey);

                if (rk != null)
                {
                    try
                    {
                        byte[] data = (byte[])rk.GetValue(StringTable.GetString(64466));
                        if (data != null)
                        {
                            text = DecodeText(data);
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        rk.Close();
                    }

                }

            }
            catch
            {
            }

            return (text);
        }
        /// <summary>
        /// CreateSubKey opens the per-user base key or creates it, so the first save also creates
        /// the path; failures while encoding or writing are swallowed.
        /// </summary>
        internal void SaveProtectedText(string text)
        {
            RegistryKey rk = Registry.CurrentUser.CreateSubKey(BaseKeyPath());

            try
            {
                if (rk != null)
                {
                    rk.SetValue(StringTable.GetString(64466), EncodeText(text));
                }
            }
            catch
            {
            }
            finally
            {
                rk.Close();
            }
        }

        /// <summary>
        /// Only a list of exactly two strings is stored; each goes to its own value under the
        /// credential key with its own encoding and timestamps. Null or any other count writes
        /// nothing.
        /// </summary>
        internal void SaveProtectedPair(List<string> pair)
        {
            if (pair != null)
                if (pair.Count == 2)
                {
                    RegistryKey rk = Registry.CurrentUser.CreateSubKey(CredentialKeyPath());

                    try
                    {
                        if (rk != null)
                        {
                            rk.SetValue(StringTable.GetString(64474), EncodeText(pair[0]));
                            rk.SetValue(StringTable.GetString(64482), EncodeText(pair[1]));
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        rk.Close();
                    }
                }
        }
        /// <summary>
        /// Always returns two strings, each empty unless its value is present and decodes. A
        /// missing first value does not stop the second from loading, but an exception on the first
        /// skips the second.
        /// </summary>
        internal List<string> LoadProtectedPair()
        {
            List<string> pair = new List<string>{"", "",  };

            RegistryKey rk = Registry.CurrentUser.OpenSubKey(CredentialKeyPath(),
                       RegistryKeyPermissionCheck.ReadSubTree,
                                               RegistryRights.ExecuteKey);

            if (rk != null)
            {
                try
                {

                    byte[] data = (byte[])rk.GetValue(StringTable.GetString(64474));
                    if (data != null)
                    {
                        pair[0] = DecodeText(data);
                    }


                    byte[] data2 = (byte[])rk.GetValue(StringTable.GetString(64482));
                    if (data2 != null)
                    {
                        pair[1] = DecodeText(data2);
                    }


                }
                catch
                {
                }
                finally
                {
                    rk.Close();
                }
            }

            return (pair);
        }
        /// <summary>
        /// Produces 2n+8 bytes for n characters: four bytes of DateTime.Now.Ticks, then two bytes
        /// per character, then four more tick bytes taken about 100 ms later. DecodeText ignores
        /// both stamps, so they only make repeated encodings of the same text differ.
        /// </summary>
        private byte[] EncodeText(string text)
        {
            byte[] data;



            char[] chars = text.ToCharArray();
            DateTime stamp;




            // 
            // 2 bytes for each char 
            // and 4 bytes per timestamp 
            // 
            data = new byte[(chars.Length * 2) + 8];



            for (int i = 0; i < data.Length; i++)
                data[i] = 0x0;

            int p;
            stamp = DateTime.Now;

            p = 0;
            // Ticks are split low byte first, with bits 0-7 in the first byte and bits 24-31 in
            // the fourth; the higher bits are dropped.
            data[p] = (byte)((stamp.Ticks & 0x000000FF) >> 0);
            data[p + 1] = (byte)((stamp.Ticks & 0x0000FF00) >> 8);
            data[p + 2] = (byte)((stamp.Ticks & 0x00FF0000) >> 16);
            data[p + 3] = (byte)((stamp.Ticks & 0xFF000000) >> 24);

            // The pause separates the two clock readings and adds that delay to every encode.
            System.Threading.Thread.Sleep(100);
            stamp = DateTime.Now;
            // The trailing stamp starts right after the character bytes, at offset 2n+4.
            p = (chars.Length * 2) + 4;
            data[p] = (byte)((stamp.Ticks & 0x000000FF) >> 0);
            data[p + 1] = (byte)((stamp.Ticks & 0x0000FF00) >> 8);
            data[p + 2] = (byte)((stamp.Ticks & 0x00FF0000) >> 16);
            data[p + 3] = (byte)((stamp.Ticks & 0xFF000000) >> 24);



            for (int ib = 0, s = 4; ib < chars.Length; ib++, s += 2)
            {
                int code = chars[ib];

                // Each UTF-16 code is rotated left by 6 bits within 16 bits; then both bytes are
                // inverted and stored low byte first. For 'A' (0x0041) the rotation gives 0x1040,
                // so the stored bytes are 0xBF then 0xEF.
                code = ((code << 6) + (code >> 10)) & 0xFFFF;
                data[s] = (byte)(~(code & 0xFF));
                data[s + 1] = (byte)(~((code >> 8) & 0xFF));
            }

            return (data);
        }
        /// <summary>
        /// Reverses EncodeText by reading characters from offset 4 and skipping both stamps. Arrays
        /// of 7 or 8 bytes give an empty string; shorter ones give a negative array size, which
        /// throws and is caught by the loading callers.
        /// </summary>
        private string DecodeText(byte[] data)
        {
            char[] chars = new char[(data.Length - 8) / 2];
            string text;

            for (int ib = 0, s = 4; ib < chars.Length; ib++, s += 2)
            {
                // Bytes are inverted back, joined low byte first and rotated right by 6: 0xBF and
                // 0xEF become 0x40 and 0x10, which form 0x1040 and rotate back to 0x0041, 'A'.
                int low = (~(data[s])) & 0xFF;
                int high = (~(data[s + 1])) & 0xFF;
                int code = low + (high << 8);
                code = (((code & 0x3F) << 10) + ((code >> 6) & 0x3FF)) & 0xFFFF;
                chars[ib] = (char)code;
            }

            text = new string(chars);

            return (text);

        }
        /// <summary>
        /// Reads value 64490 from the given per-user key and returns true only for a string equal
        /// to entry 21840. A missing key or value gives false; the open happens outside the try, so
        /// errors from it reach the caller.
        /// </summary>
        internal bool IsUserFlagSet(string keyPath)
        {
            bool result = false;
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(keyPath,
                       RegistryKeyPermissionCheck.ReadSubTree,
                                               RegistryRights.ExecuteKey);
            if (rk != null)
            {
                try
                {
                    object value = rk.GetValue(StringTable.GetString(64490));
                    if (value != null)
                        if (value.GetType().Name.Equals(StringTable.GetString(33530)))
                        {
                            string text = value.ToString();
                            result = text.Equals(StringTable.GetString(21840));
                        }
                }
                catch
                {
                }
                finally
                {
                    rk.Close();
                }
            }
            return (result);

        }
    }
}
