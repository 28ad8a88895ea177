/*
 * Builds XML result documents about an external tool and the local system. RunTool and LaunchTool
 * find the tool's executable through a registry key supplied by LicenseProvider and start it as a
 * process. GetVersionInfo reports the executing assembly's file version, and CheckSystemMatch
 * compares one WMI property with a fixed resource string. Every document comes from the
 * XmlNodeResolver built in the constructor, keyed by an AppSettings value, and results go in as
 * attributes on the node at AppSettings.GetResultPath(). The Logger passed in is shared with the
 * resolver and with each LicenseProvider.
 */
namespace SystemInfoReport
{
    internal class SystemReport
    {
        private Logger logger;
        /// <summary>
        /// Within this class this flag is only set to false, in the constructor, and it is read
        /// back only by IsEnabled.
        /// </summary>
        internal bool isEnabled;

        private XmlNodeResolver resolver;
        /// <summary>
        /// Holds the result of the latest CheckSystemMatch call; each call resets it to false
        /// before querying.
        /// </summary>
        internal bool hasMatch;

        internal SystemReport(Logger e)
        {
            logger = null;
            resolver = null;
            isEnabled = false;
            hasMatch = false;
            // The logger is assigned before the resolver is created so that the resolver receives
            // the caller's logger rather than null.
            logger = e;
            resolver = new XmlNodeResolver(logger);
        }

        /// <summary>
        /// Reports through one status code instead of throwing: 0 success, 1 registry key missing
        /// or empty path, 2 no entries for e, 3 start or wait failed, 4 building arguments threw,
        /// 10 to 12 for tool exit codes 1 to 3. Each stage runs only while status is still 0, so
        /// the first failure decides the code. Blocks until the tool exits.
        /// </summary>
        internal System.Xml.XmlDocument RunTool(System.Xml.XmlNode e, Notifier notifier)
        {
            System.Xml.XmlDocument document = resolver.Resolve(AppSettings.GetRunKey());
            // The result node is looked up before any work, because the status attributes are
            // appended to it whatever the outcome.
            System.Xml.XmlNode resultNode = document.DocumentElement.SelectSingleNode(AppSettings.GetResultPath());
            System.Xml.XmlAttribute attribute = null;
            LicenseProvider provider = new LicenseProvider(logger);
            int status = 0;
            string toolPath = "";
            string arguments;
            System.Diagnostics.Process process;

            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(provider.GetRegistryPath());
            status = regKey != null ? 0 : 1;
            if (status == 0)
            {
                toolPath = (string)regKey.GetValue(Resources.ResourceStrings.GetString(24356));
                // The executable path is the registry value with a fixed resource suffix appended.
                toolPath = toolPath + Resources.ResourceStrings.GetString(24378);
                status = toolPath.Length == 0 ? 1 : 0;
            }

            if (status == 0)
            {
                System.Collections.Generic.List<ConfigEntry> list = resolver.GetEntries(e);
                // An empty entry list stops the run with status 2 before any arguments are built.
                status = list.Count == 0 ? 2 : 0;

                if (status == 0)
                {
                    arguments = Resources.ResourceStrings.GetString(24402);
                    try
                    {
                        // The argument string is a fixed prefix, then an attribute of e, then for
                        // each entry a separator followed by Id, Name and Value joined by one
                        // delimiter. With two entries this gives prefix, attribute, separator,
                        // id1, delimiter, name1, delimiter, value1, separator, id2, and so on. A
                        // missing attribute or a null entry member throws here and becomes status
                        // 4.
                        arguments = arguments + e.Attributes[Resources.ResourceStrings.GetString(354)].Value;
                        for (int index = 0; index < list.Count; index++)
                        {
                            ConfigEntry entry = list[index];
                            arguments = arguments + Resources.ResourceStrings.GetString(24418);
                            arguments = arguments + entry.Id.ToString() + Resources.ResourceStrings.GetString(4622);
                            arguments = arguments + entry.Name.ToString() + Resources.ResourceStrings.GetString(4622);
                            arguments += entry.Value.ToString();
                        }
                    }
                    catch
                    {
                        status = 4;
                    }

                    if (status == 0)
                    {
                        process = new System.Diagnostics.Process();
                        try
                        {
                            process.StartInfo.FileName = toolPath;
                            process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                            process.StartInfo.Arguments = arguments;
                            // Start returning false and Start throwing both give status 3.
                            status = process.Start() ? 0 : 3;
                        }
                        catch
                        {
                            status = 3;
                        }

                        if (status == 0)
                        {
                            try
                            {
                                if (!process.HasExited)
                                {
                                    // Polls once a second with no time limit, so a tool that never
                                    // exits keeps this call waiting forever.
                                    while (!process.WaitForExit(1000))
                                    {
                                    }
                                }
                                // Refresh runs before ExitCode is read so that the process
                                // information is current.
                                process.Refresh();
                                // Only exit codes 1, 2 and 3 map to failures, as 10, 11 and 12.
                                // Any other code, including zero, negative or other positive
                                // values, leaves status 0 and counts as success.
                                if (process.ExitCode > 0)
                                {
                                    switch (process.ExitCode)
                                    {
                                        case 1:
                                            status = 10;
                                            break;
                                        case 2:
                                            status = 11;
                                            break;
                                        case 3:
                                            status = 12;
                                            break;
                                    }
                                }
                            }
                            catch
                            {
                                status = 3;
                            }
                        }
                    }
                }
            }

            if (status == 0)
            {
                // Only on success does the notifier record the current time and reload its
                // settings.
                notifier.SetLastRun(System.DateTime.Now);
                notifier.Settings.Load();
            }

            // Three attributes are appended in order: a fixed name with a fixed value, the numeric
            // status, and a message chosen by status.
            attribute = document.CreateAttribute(Resources.ResourceStrings.GetString(628));
            attribute.Value = Resources.ResourceStrings.GetString(634);
            resultNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute(Resources.ResourceStrings.GetString(376));
            attribute.Value = status.ToString();
            resultNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute(Resources.ResourceStrings.GetString(386));
            // Each status value RunTool can set has a case here, so the message attribute always
            // gets a value.
            switch (status)
            {
                case 0:
                    attribute.Value = Resources.ResourceStrings.GetString(24424);
                    break;
                case 1:
                    attribute.Value = StringTable.StringResolver.ReadStringEntry60();
                    break;
                case 2:
                    attribute.Value = StringTable.StringResolver.ReadStringEntry65();
                    break;
                case 3:
                    attribute.Value = StringTable.StringResolver.ReadStringEntry61();
                    break;
                case 4:
                    attribute.Value = StringTable.StringResolver.ReadStringEntry66();
                    break;
                case 10:
                    attribute.Value = StringTable.StringResolver.ReadStringEntry62();
                    break;
                case 11:
                    attribute.Value = StringTable.StringResolver.ReadStringEntry63();
                    break;
                case 12:
                    attribute.Value = StringTable.StringResolver.ReadStringEntry64();
                    break;
            }
            resultNode.Attributes.Append(attribute);

            return document;
        }

        /// <summary>
        /// Starts the tool and returns without waiting for it or reading its exit code. It returns
        /// the success document only when Process.Start returns true; any exception, a missing
        /// registry key or an empty path gives the failure document.
        /// </summary>
        internal System.Xml.XmlDocument LaunchTool(System.Xml.XmlNode e)
        {
            bool isStarted = false;
            try
            {
                string arguments = "";
                try
                {
                    // If e lacks this attribute the exception is swallowed and the tool starts
                    // with empty arguments.
                    arguments = e.Attributes[AppSettings.GetArgumentsAttribute()].Value;
                }
                catch
                {
                }

                string toolPath = "";
                LicenseProvider provider = new LicenseProvider(logger);
                Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(provider.GetRegistryPath());
                if (regKey != null)
                {
                    toolPath = (string)regKey.GetValue(Resources.ResourceStrings.GetString(24356));
                    toolPath = toolPath + Resources.ResourceStrings.GetString(24378);
                    if (toolPath.Length > 0)
                    {
                        System.Diagnostics.Process p = new System.Diagnostics.Process();
                        p.StartInfo.FileName = toolPath;
                        p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                        p.StartInfo.Arguments = arguments;
                        isStarted = p.Start();
                    }
                }
            }
            catch
            {
                isStarted = false;
            }

            System.Xml.XmlDocument document = resolver.Resolve(isStarted ? AppSettings.GetSuccessKey() : AppSettings.GetFailureKey());
            return document;
        }

        internal System.Xml.XmlDocument GetVersionInfo()
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // Reads the attributes of a type looked up by name from a resource string; only the
            // first one is used, cast to AssemblyFileVersionAttribute. If none are found, the
            // version becomes the empty string.
            object[] attributes = assembly.GetCustomAttributes(System.Type.GetType(Resources.ResourceStrings.GetString(24434)), false);
            string assemblyVersion;
            if (attributes != null && attributes.Length > 0 && attributes[0] != null)
            {
                assemblyVersion = ((System.Reflection.AssemblyFileVersionAttribute)attributes[0]).Version;
            }
            else
            {
                assemblyVersion = "";
            }

            System.Xml.XmlDocument document = resolver.Resolve(AppSettings.GetVersionKey());
            System.Xml.XmlNode node = document.DocumentElement.SelectSingleNode(AppSettings.GetResultPath());

            // Adds the version and then a result attribute whose value is the success key, so this
            // call always reports success.
            System.Xml.XmlAttribute attribute = document.CreateAttribute(AppSettings.Version);
            attribute.Value = assemblyVersion;
            node.Attributes.Append(attribute);

            attribute = document.CreateAttribute(Resources.ResourceStrings.GetString(628));
            attribute.Value = AppSettings.GetSuccessKey();
            node.Attributes.Append(attribute);

            return document;
        }

        /// <summary>
        /// Runs a WMI select query and decides the result from the first returned object only,
        /// because the loop breaks after reading one property. An empty result set, or any
        /// exception, leaves the result false.
        /// </summary>
        internal bool CheckSystemMatch()
        {
            hasMatch = false;
            try
            {
                System.Management.SelectQuery selectQuery = new System.Management.SelectQuery(Resources.ResourceStrings.GetString(24530));
                System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(selectQuery);
                System.Management.ManagementObjectCollection.ManagementObjectEnumerator moc = searcher.Get().GetEnumerator();
                try
                {
                    while (moc.MoveNext())
                    {
                        System.Management.ManagementObject x = (System.Management.ManagementObject)moc.Current;
                        // A null property value makes ToString throw, which the general catch
                        // below logs, and the method then returns false.
                        string value = x[Resources.ResourceStrings.GetString(24576)].ToString();
                        if (value != null)
                        {
                            hasMatch = value.Equals(Resources.ResourceStrings.GetString(1646));
                            break;
                        }
                    }
                }
                finally
                {
                    // The enumerator is disposed even when reading a result throws.
                    if (moc != null)
                    {
                        moc.Dispose();
                    }
                }
            }
            catch (System.UnauthorizedAccessException ex)
            {
                // Both handlers log the same prefix and message at level -1 and skip logging when
                // no logger was given.
                if (logger != null)
                {
                    logger.Log(-1, Resources.ResourceStrings.GetString(1072) + ex.Message);
                }
            }
            catch (System.Exception ex)
            {
                if (logger != null)
                {
                    logger.Log(-1, Resources.ResourceStrings.GetString(1072) + ex.Message);
                }
            }
            return hasMatch;
        }

        /// <summary>
        /// Returns the field directly; CheckSystemMatch does not change it.
        /// </summary>
        internal bool IsEnabled()
        {
            return isEnabled;
        }
    }
}
