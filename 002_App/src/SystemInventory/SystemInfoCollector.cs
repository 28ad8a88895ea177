/*
 * Collects machine identity values from WMI, the registry, network interfaces and account lookups,
 * and keeps each as a QueryResult of rows in one shared results list. Collection runs once in the
 * constructor through CollectAll. Any kind still missing is gathered on demand, because FindResult
 * calls CollectByKind when its scan finds nothing. BuildOutput turns the list into a six-field
 * text fingerprint, with raw values for some kinds and 64-bit XOR hashes from ComputeHashes for
 * others. MeetsThreshold takes the six fields back, each already split into a string, and counts
 * how many still agree with the current machine through ContainsValue and ValueMatches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;
using RegistryProbes;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DelimitedText;

namespace SystemInventory
{
    partial class SystemInfoCollector
    {
        /// <summary>
        /// Declared with no members; it only gives the out parameter of LookupAccountName an
        /// int-sized type, and LookupSid never reads the value it receives.
        /// </summary>
        internal enum SidNameUse { }
        /// <summary>
        /// Each kind tags one QueryResult in results, and CollectByKind maps every kind to its
        /// collector. CollectAll never gathers MountPoints, so that kind is collected only on
        /// demand.
        /// </summary>
        internal enum QueryKind { VolumeSerial, BiosSerial, Processor, NetworkAddress, ProductIdentity, ProductSerial, DiskSignature, MachineSid, MacAddress, MountPoints }

        //------------------------------------
        // Methods:
        //------------------------------------
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool LookupAccountName(
            string lpSystemName, string lpAccountName,
            byte[] peSid, ref int cbSid,
            StringBuilder referencedDomainName, ref int cbReferencedDomainName, out SidNameUse peUse
        );

        /// <summary>
        /// Separator is shared by every instance and sits between the values of one field
        /// (FormatResult, and BuildOutput's fourth field). ValueMatches and ContainsValue always split on a literal ',', so changing
        /// Separator breaks matching against stored output.
        /// </summary>
        static SystemInfoCollector()
        {
            Separator = ",";
        }

        /// <summary>
        /// Construction runs every collector at once, so every WMI, registry and network query
        /// finishes before the constructor returns. The sink may be null, and every notice call in
        /// the class checks for that.
        /// </summary>
        internal SystemInfoCollector(Notifications.INotificationSink sink)
        {
            notifier = null;
            ErrorCode = 0;
            notifier = sink;
            results = new List<QueryResult>();
            CollectAll();
        }

        /// <summary>
        /// values holds the six fingerprint fields in BuildOutput order: volume, BIOS, processor,
        /// network, the combined product field, and MAC. The method returns true when at least the
        /// number of checks that the mode requires still match the current machine.
        /// </summary>
        internal bool MeetsThreshold(List<string> values, int mode)
        {
            // Each index is read only when the list is long enough, so a short list counts as
            // non-matching fields rather than throwing.
            int count = values.Count;
            int matched = 0;
            int required = 0;
            // Mode 0 needs all six checks, and mode 1 needs all four of the checks it runs. Mode 2
            // needs any two of its five. Any other mode leaves required at 0, and the method then
            // returns true.
            switch (mode)
            {
                case 0:
                    {
                        required = 6;
                        break;
                    }
                case 1:
                    {
                        required = 4;
                        break;
                    }
                case 2:
                    {
                        required = 2;
                        break;
                    }
            }
            // A - HDD
            while (true)
            {
                bool match = false;
                // An empty volume or BIOS field is skipped rather than compared, so it can never
                // add to the count.
                if (count >= 1 && values[0].Length > 0)
                {
                    match = ContainsValue(values[0], QueryKind.VolumeSerial);
                    matched += match ? 1 : 0;
                }
                // Stopping as soon as the count reaches required keeps matched from ever going
                // past it, and it skips the lookups that are no longer needed.
                if (matched == required)
                {
                    break;
                }
                if (count >= 2 && values[1].Length > 0)
                {
                    // The BIOS field holds hashes, so it is compared against each row's hash text
                    // instead of the raw serial.
                    match = ValueMatches(values[1], QueryKind.BiosSerial);
                    matched += match ? 1 : 0;
                }
                if (matched == required)
                {
                    break;
                }

                // Mode 1 leaves out the processor and network checks, which is why it can reach at
                // most four.
                if (mode != 1)
                {

                    if (count >= 3)
                    {
                        match = ContainsValue(values[2], QueryKind.Processor);
                        matched += match ? 1 : 0;
                    }
                }
                if (matched == required)
                {
                    break;
                }
                if (mode != 1)
                {
                    if (count >= 4)
                    {
                        match = ContainsValue(values[3], QueryKind.NetworkAddress);
                        matched += match ? 1 : 0;
                    }
                }
                if (matched == required)
                {
                    break;
                }
                // The combined field counts as one match, and only when all four of its positional
                // hashes match.
                if (count >= 5)
                {
                    match = ValueMatches(values[4], QueryKind.ProductIdentity);
                    match &= ValueMatches(values[4], QueryKind.ProductSerial);
                    match &= ValueMatches(values[4], QueryKind.DiskSignature);
                    match &= ValueMatches(values[4], QueryKind.MachineSid);
                    matched += match ? 1 : 0;
                }
                if (matched == required)
                {
                    break;
                }
                // Mode 2 leaves out the MAC check. Its five possible checks are volume, BIOS,
                // processor, network and product.
                if (mode != 2)
                {

                    if (count >= 6)
                    {
                        match = ContainsValue(values[5], QueryKind.MacAddress);
                        matched += match ? 1 : 0;
                    }
                }
                if (matched == required)
                {
                    break;
                }
                // The loop body always runs exactly once; while(true) is there only so that break
                // can skip the remaining checks.
                break;
            }
            // For example, in mode 2 with a matching volume and BIOS, matched reaches 2, the loop
            // breaks, and the result is true. In mode 0 a single failed check makes the result
            // false.
            if (required > matched)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the fingerprint as six fields joined by FieldSeparator, the one its readers split
        /// at; the values inside a field are joined by Separator plus a space. Hashed kinds
        /// appear as 16-digit uppercase hex. If neither product hash is present, the combined
        /// fourth field is left empty, which keeps the field count fixed.
        /// </summary>
        private const string FieldSeparator = "; ";

        /// <summary>
        /// Every FormatResult call goes through FindResult, so building the output can itself
        /// trigger collection of a kind that is missing. The field order here is the index order
        /// MeetsThreshold expects.
        /// </summary>
        internal string BuildOutput()
        {
            string output = "";
            output += FormatResult(QueryKind.VolumeSerial) + FieldSeparator;
            output += FormatResult(QueryKind.BiosSerial) + FieldSeparator;
            output += FormatResult(QueryKind.Processor) + FieldSeparator;
            output += FormatResult(QueryKind.NetworkAddress) + FieldSeparator;
            string productIdentity = FormatResult(QueryKind.ProductIdentity);
            string productSerial = FormatResult(QueryKind.ProductSerial);
            string diskSignature = FormatResult(QueryKind.DiskSignature);
            string machineSid = FormatResult(QueryKind.MachineSid);
            string combined = "";
            // Once either product hash is present, the disk and SID hashes are appended too, even
            // if they are empty. This keeps their comma positions 2 and 3, which ValueMatches
            // relies on.
            if (productIdentity.Length > 0 || productSerial.Length > 0)
            {
                combined = productIdentity + Separator + " " + productSerial + Separator + " " + diskSignature + Separator + " " + machineSid;
            }
            output += combined + FieldSeparator;
            output += FormatResult(QueryKind.MacAddress);
            return output;
        }

        /// <summary>
        /// The method returns the first QueryResult of the given kind, collecting it if none
        /// exists. It returns null only when results is null or the collector added nothing.
        /// </summary>
        internal QueryResult FindResult(QueryKind kind)
        {
            QueryResult found = null;
            if (results != null)
            {
                // The scan stops at the first hit, so if a kind was collected twice, the older
                // entry always wins.
                for (int i = 0; i < results.Count && found == null; i++)
                {
                    found = results[i].Kind == kind ? results[i] : null;
                }
                if (found == null)
                {
                    // Collectors append their QueryResult before querying anything, so even a
                    // failed WMI or registry call normally leaves an entry for this second scan to
                    // find.
                    CollectByKind(kind);
                    for (int j = 0; j < results.Count && found == null; j++)
                    {
                        found = results[j].Kind == kind ? results[j] : null;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// The method does not check for an existing entry. Calling it for a kind already present
        /// appends a duplicate that FindResult never returns.
        /// </summary>
        internal void CollectByKind(QueryKind kind)
        {
            switch (kind)
            {
                case QueryKind.DiskSignature:
                    {
                        CollectDiskSignature();
                        break;
                    }
                case QueryKind.MachineSid:
                    {
                        CollectMachineSid();
                        break;
                    }
                case QueryKind.VolumeSerial:
                    {
                        CollectVolumeSerial();
                        break;
                    }
                case QueryKind.ProductIdentity:
                    {
                        CollectProductIdentity();
                        break;
                    }
                case QueryKind.ProductSerial:
                    {
                        CollectProductSerial();
                        break;
                    }
                case QueryKind.Processor:
                    {
                        CollectProcessor();
                        break;
                    }
                case QueryKind.NetworkAddress:
                    {
                        CollectNetworkAddresses();
                        break;
                    }
                case QueryKind.BiosSerial:
                    {
                        CollectBiosSerial();
                        break;
                    }
                case QueryKind.MacAddress:
                    {
                        CollectMacAddress();
                        break;
                    }
                case QueryKind.MountPoints:
                    {
                        CollectMountPoints();
                        break;
                    }
            }
        }

        /// <summary>
        /// Hashed kinds are written as the hex hashes of their rows, and all other kinds as the raw
        /// cell values of every row and column. Both styles join items with Separator plus a space.
        /// A missing result gives an empty string.
        /// </summary>
        private string FormatResult(QueryKind kind)
        {
            string text = "";
            QueryResult result = FindResult(kind);
            if (result != null)
            {
                // These five kinds are also the ones whose collectors call ComputeHashes. The
                // other kinds keep Hash at 0, so they must use the raw-value branch.
                if (kind == QueryKind.ProductSerial || kind == QueryKind.ProductIdentity || kind == QueryKind.BiosSerial || kind == QueryKind.MachineSid || kind == QueryKind.DiskSignature)
                {
                    for (int i = 0; i < result.Rows.Count; i++)
                    {
                        // Rows whose hash is zero or negative are left out. Hashes 0x1A and 0x2B
                        // give "000000000000001A, 000000000000002B".
                        if (result.Rows[i].Hash > 0)
                        {
                            text += result.Rows[i].Hash.ToString("X16");
                            // The separator goes only between rows, so a single-row result has no
                            // trailing separator.
                            text += i < result.Rows.Count - 1 ? Separator + " " : "";
                        }
                    }
                }
                else
                {
                    // Cells are emitted row by row in ColumnNames order. Two volume rows
                    // "ABCD1234" and "5678EF00" give "ABCD1234, 5678EF00".
                    for (int row = 0; row < result.Rows.Count; row++)
                    {
                        for (int column = 0; column < result.ColumnNames.Count; column++)
                        {
                            text += result.Rows[row].Values[result.ColumnNames[column]];
                            text += column < result.ColumnNames.Count - 1 ? Separator + " " : "";
                        }
                        text += row < result.Rows.Count - 1 ? Separator + " " : "";
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// The method checks a stored field against the current hashes of a kind. The product kinds
        /// compare by position inside the combined field, and every other kind matches if any
        /// stored part equals any row's hash.
        /// </summary>
        internal bool ValueMatches(string value, QueryKind kind)
        {
            bool match = false;
            QueryResult result = FindResult(kind);
            List<string> parts = new List<string>();
            DelimitedTextParser.Split(value, ref parts, ',');
            if (result != null)
            {
                // The index is the position of the kind within BuildOutput's combined fourth
                // field: identity 0, serial 1, disk signature 2, SID 3.
                if (kind == QueryKind.ProductIdentity || kind == QueryKind.ProductSerial || kind == QueryKind.DiskSignature || kind == QueryKind.MachineSid)
                {
                    int index = 0;
                    switch (kind)
                    {
                        case QueryKind.ProductIdentity:
                            {
                                index = 0;
                                break;
                            }
                        case QueryKind.ProductSerial:
                            {
                                index = 1;
                                break;
                            }
                        case QueryKind.DiskSignature:
                            {
                                index = 2;
                                break;
                            }
                        case QueryKind.MachineSid:
                            {
                                index = 3;
                                break;
                            }
                    }

                    // Only row 0 is compared; the product, disk and SID collectors each produce a
                    // single row.
                    if (parts.Count > index && result.Rows.Count > 0)
                    {
                        // A zero hash becomes the empty string, so an empty stored slot matches a
                        // value that is still absent. Hash 0x1234 must equal the part
                        // "0000000000001234".
                        string hash = result.Rows[0].Hash != 0 ? result.Rows[0].Hash.ToString("X16") : "";
                        match = parts[index].Equals(hash);
                    }
                }
                else
                {
                    // Any part against any row is enough. A list like "A, B, C" matches if one
                    // current row hashes to one of those strings.
                    for (int i = 0; i < parts.Count && !match; i++)
                    {
                        for (int j = 0; j < result.Rows.Count && !match; j++)
                        {
                            match = parts[i].Equals(result.Rows[j].Hash.ToString("X16"));
                        }
                    }
                }
            }
            return match;
        }

        /// <summary>
        /// This is the raw-text counterpart of ValueMatches. It is true when any comma-separated
        /// part equals any cell of any row, in any column. For example, the part "GenuineIntel"
        /// matches a processor row whose Vendor is "GenuineIntel".
        /// </summary>
        internal bool ContainsValue(string value, QueryKind kind)
        {
            bool match = false;
            QueryResult result = FindResult(kind);
            if (result != null)
            {
                List<string> parts = new List<string>();
                DelimitedTextParser.Split(value, ref parts, ',');
                for (int i = 0; i < parts.Count && !match; i++)
                {
                    for (int row = 0; row < result.Rows.Count && !match; row++)
                    {
                        for (int column = 0; column < result.ColumnNames.Count && !match; column++)
                        {
                            string cell = result.Rows[row].Values[result.ColumnNames[column]];
                            match = cell.Equals(parts[i]);
                        }
                    }
                }
            }
            return match;
        }

        /// <summary>
        /// Runs the nine collectors in a fixed order, posting a progress notice before each one.
        /// </summary>
        internal void CollectAll()
        {
            CultureInfo previousCulture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // A fixed culture makes the WMI ToString output and the ToUpper comparisons in the
                // collectors independent of the user's regional settings. Collections triggered
                // later through FindResult run outside this block and use the thread's own
                // culture.
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-US");
                if (notifier != null)
                    notifier.PostNotice(108001, "");
                CollectVolumeSerial();
                if (notifier != null)
                    notifier.PostNotice(108002, "");
                CollectMacAddress();
                if (notifier != null)
                    notifier.PostNotice(108003, "");
                CollectProductIdentity();
                if (notifier != null)
                    notifier.PostNotice(108004, "");
                CollectProductSerial();
                if (notifier != null)
                    notifier.PostNotice(108005, "");
                CollectBiosSerial();
                if (notifier != null)
                    notifier.PostNotice(108006, "");
                CollectProcessor();
                if (notifier != null)
                    notifier.PostNotice(108007, "");
                // Processor is already collected at this point, so the FindResult call inside
                // CollectNetworkAddresses finds it rather than starting a new collection.
                CollectNetworkAddresses();
                if (notifier != null)
                    notifier.PostNotice(108008, "");
                CollectDiskSignature();
                if (notifier != null)
                    notifier.PostNotice(108009, "");
                CollectMachineSid();
            }
            finally
            {
                // The previous culture is restored even when a collector throws, so the caller's
                // thread keeps its own formatting.
                Thread.CurrentThread.CurrentCulture = previousCulture;
            }
        }

        /// <summary>
        /// Builds one IPAddress row for each usable address of every interface whose physical
        /// address equals a value taken from the Processor result. A fixed all-F row is used when
        /// nothing qualifies.
        /// </summary>
        internal void CollectNetworkAddresses()
        {
            if (notifier != null)
                notifier.PostNotice(108018, "");
            try
            {
                // The entry is appended before any lookup, so a failure further down still leaves
                // a NetworkAddress result, possibly with no rows.
                QueryResult result = new QueryResult(QueryKind.NetworkAddress);
                results.Add(result);
                result.ColumnNames.Add("IPAddress");
                // FindResult collects Processor here if it has not been collected yet.
                QueryResult processor = FindResult(QueryKind.Processor);
                if (processor != null)
                {
                    NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
                    for (int i = 0; i < processor.Rows.Count; i++)
                    {
                        string address = processor.Rows[i].Values[processor.ColumnNames[0]];
                        // Colons are removed before parsing, so "00:1A:2B:3C:4D:5E" becomes
                        // "001A2B3C4D5E". A parse failure throws to the outer catch, which skips
                        // the fallback row.
                        string[] pieces = address.Split(new char[] { ':' });
                        string compact = "";
                        for (int p = 0; p < pieces.Length; p++) compact += pieces[p];
                        var physical = PhysicalAddress.Parse(compact);
                        for (int n = 0; n < interfaces.Length; n++)
                        {
                            NetworkInterface nic = interfaces[n];
                            if (nic != null)
                            {
                                PhysicalAddress nicAddress = nic.GetPhysicalAddress();
                                if (physical.Equals(nicAddress))
                                {
                                    bool added = false;
                                    IPInterfaceProperties properties = nic.GetIPProperties();
                                    if (properties.UnicastAddresses != null)
                                    {
                                        for (int u = 0; u < properties.UnicastAddresses.Count; u++)
                                        {
                                            UnicastIPAddressInformation unicast = properties.UnicastAddresses[u];
                                            if (unicast != null)
                                            {
                                                string ip = "";
                                                // IPv4 addresses are kept only when the interface is
                                                // not using DHCP, which keeps addresses that change
                                                // between leases out of the fingerprint.
                                                if (unicast.Address.AddressFamily == AddressFamily.InterNetwork)
                                                {
                                                    IPv4InterfaceProperties ipv4 = properties.GetIPv4Properties();
                                                    if (ipv4 != null && !ipv4.IsDhcpEnabled)
                                                    {
                                                        byte[] bytes = unicast.Address.GetAddressBytes();
                                                        if (bytes.Length >= 2)
                                                        {
                                                            if (bytes[0] != 169 || bytes[1] != 254)
                                                            {
                                                                ip = unicast.Address.ToString();
                                                            }
                                                        }
                                                    }
                                                }
                                                else if (unicast.Address.AddressFamily == AddressFamily.InterNetworkV6)
                                                {
                                                    // Only link-local IPv6 addresses are kept, and the
                                                    // "%scope" suffix is cut off, so "fe80::1%12" is
                                                    // stored as "fe80::1".
                                                    if (unicast.Address.IsIPv6LinkLocal)
                                                    {
                                                        string text = unicast.Address.ToString();
                                                        try
                                                        {
                                                            string[] scoped = text.Split(new char[] { '%' });
                                                            ip = scoped.Length > 0 ? scoped[0] : "";
                                                        }
                                                        catch
                                                        {
                                                            ip = "";
                                                        }
                                                    }
                                                }
                                                if (ip.Length > 0)
                                                {
                                                    ResultRow row = new ResultRow();
                                                    row.Values.Add(result.ColumnNames[0], ip);
                                                    result.Rows.Add(row);
                                                    added = true;
                                                }
                                            }
                                        }
                                    }
                                    // When the interface gave no usable address, the interface's
                                    // Tcpip registry key is read instead. It is taken only when
                                    // DHCP is off there.
                                    if (!added)
                                    {
                                        string keyPath = @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\Interfaces\" + nic.Id + @"\";
                                        RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath);
                                        if (key != null)
                                        {
                                            try
                                            {
                                                object dhcpValue = key.GetValue("EnableDHCP");
                                                // A missing or differently typed value makes these
                                                // casts throw. The empty catch drops the registry
                                                // fallback for this interface only.
                                                int dhcp = (int)dhcpValue;
                                                if (dhcp == 0)
                                                {
                                                    string[] addresses = (string[])key.GetValue("IPAddress");
                                                    if (addresses.Length > 0)
                                                    {
                                                        string[] octets = addresses[0].Split(new char[] { '.' });
                                                        if (octets.Length == 4)
                                                        {
                                                            // The first configured address is kept only when it
                                                            // has four octets and does not start with 169.254.
                                                            if (!octets[0].Equals("169") || !octets[1].Equals("254"))
                                                            {
                                                                ResultRow row = new ResultRow();
                                                                row.Values.Add(result.ColumnNames[0], addresses[0]);
                                                                result.Rows.Add(row);
                                                                added = true;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception) { }
                                            finally
                                            {
                                                // The key is closed on every path, including the
                                                // swallowed exception.
                                                key.Close();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The all-F value guarantees at least one row whenever the code gets here, so
                // FormatResult still writes a non-empty network field.
                if (result.Rows.Count == 0)
                {
                    ResultRow fallback = new ResultRow();
                    fallback.Values.Add(result.ColumnNames[0], "FFFFFFFFFFFFFFFF");
                    result.Rows.Add(fallback);
                }
            }
            catch (Exception ex)
            {
                // An exception before this point leaves whatever rows were already added and posts
                // the message with code -1.
                notifier?.PostNotice(-1, "E:" + ex.Message);
            }
        }
        //------------------------------------
        // A - HDD
        //------------------------------------
        private void CollectVolumeSerial()
        {
            // Adds one row per Win32_LogicalDisk object, holding its VolumeSerialNumber.
            if (notifier != null)
                notifier.PostNotice(108011, "");
            QueryResult result = new QueryResult(QueryKind.VolumeSerial);
            results.Add(result);
            string value = "";
            result.ColumnNames.Add("VolumeSerialNumber");
            try
            {
                SelectQuery query = new SelectQuery("Win32_LogicalDisk");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
                // Rows follow the order WMI enumerates disks. ContainsValue accepts any one of
                // them.
                foreach (ManagementObject item in searcher.Get())
                {
                    if (item[result.ColumnNames[0]] != null)
                        value = item[result.ColumnNames[0]].ToString();
                    ResultRow row = new ResultRow();
                    row.Values.Add(result.ColumnNames[0], value);
                    result.Rows.Add(row);
                }
            }
            catch (UnauthorizedAccessException)
            {
                // ErrorCode becomes 1 for an access-denied failure and 2 for any other failure. In
                // the code shown, it is set only here.
                ErrorCode = 1;
            }
            catch
            {
                ErrorCode = 2;
            }
        }

        //------------------------------------
        // B - MAC
        //------------------------------------
        private void CollectMacAddress()
        {
            // Adds one MACAddress row per Win32_LogicalDisk object, using the drive type to decide
            // whether the row gets a value or an empty string.
            QueryResult result = new QueryResult(QueryKind.MacAddress);
            results.Add(result);
            string value = "";
            result.ColumnNames.Add("MACAddress");
            try
            {
                if (notifier != null)
                    notifier.PostNotice(108012, "");
                SelectQuery query = new SelectQuery("Win32_LogicalDisk");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
                foreach (ManagementObject item in searcher.Get())
                {
                    // accepted is -1 while undecided, 1 when the column value should be taken, and
                    // 0 when the row should store an empty string.
                    int accepted = -1;
                    ResultRow row;
                    try
                    {
                        if (item["DriveType"] != null)
                        {
                            string driveType = item["DriveType"].ToString();
                            string upper = driveType.ToUpper();
                            accepted = upper.Equals("ADMINISTRATOR") ? 1 : 0;
                        }
                    }
                    catch
                    {
                        accepted = -1;
                    }
                    if (accepted == -1)
                    {
                        try
                        {
                            if (item["DriveType"] != null)
                            {
                                string driveType = item["DriveType"].ToString();
                                // Numeric drive types 1 and 3 are accepted, any other number gives
                                // 0, and text that does not parse leaves the state at -1.
                                switch (int.Parse(driveType))
                                {
                                    case 1:
                                    case 3:
                                        {
                                            accepted = 1;
                                            break;
                                        }
                                    default:
                                        {
                                            accepted = 0;
                                            break;
                                        }
                                }
                            }
                        }
                        catch
                        {
                            accepted = -1;
                        }
                    }
                    if (accepted == 1)
                    {
                        if (item[result.ColumnNames[0]] != null)
                        {
                            value = item[result.ColumnNames[0]].ToString();
                        }
                    }
                    else
                    {
                        value = "";
                    }
                    // Every object yields a row, even one with an empty value, so the row count
                    // equals the number of WMI objects enumerated.
                    row = new ResultRow();
                    row.Values.Add(result.ColumnNames[0], value);
                    result.Rows.Add(row);
                }
            }
            catch (Exception ex)
            {
                notifier?.PostNotice(-1, "E:" + ex.Message);
            }
        }

        //------------------------------------
        // BIOS / base board serial number
        //------------------------------------
        private void CollectBiosSerial()
        {
            // Reads the BIOS serial numbers and falls back to the base board serials when the BIOS
            // gives none, then hashes the rows.
            if (notifier != null)
                notifier.PostNotice(108013, "");
            QueryResult result = new QueryResult(QueryKind.BiosSerial);
            results.Add(result);
            string serial = "";
            try
            {
                // The outer loop always runs once; its break works as an early exit once the BIOS
                // query has produced rows.
                while (true)
                {
                    SelectQuery query = new SelectQuery("Win32_BIOS");
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
                    result.ColumnNames.Add("SerialNumber");
                    foreach (ManagementObject item in searcher.Get())
                    {
                        while (true)
                        {
                            serial = "";
                            if (item["SerialNumber"] != null)
                                serial = item["SerialNumber"].ToString();
                            // A BIOS serial becomes a row only when it is non-empty and contains
                            // "VMWARE" in any letter case.
                            if (serial.Length == 0)
                            {
                                break;
                            }
                            string upper = serial.ToUpper();
                            if (!upper.Contains("VMWARE"))
                            {
                                break;
                            }
                            ResultRow row = new ResultRow();
                            result.Rows.Add(row);
                            string value = "";
                            if (item[result.ColumnNames[0]] != null)
                                value = item[result.ColumnNames[0]].ToString();
                            row.Values.Add(result.ColumnNames[0], value);
                            break;
                        }
                    }
                    // The base board query runs only when no BIOS object passed the filter.
                    if (result.Rows.Count > 0)
                    {
                        break;
                    }
                    query = new SelectQuery("Win32_BaseBoard");
                    searcher = new ManagementObjectSearcher(query);
                    result.ColumnNames.Add("SerialNumber");
                    foreach (ManagementObject board in searcher.Get())
                    {
                        while (true)
                        {
                            serial = "";
                            if (board["SerialNumber"] != null)
                                serial = board["SerialNumber"].ToString();
                            if (serial.Length == 0)
                            {
                                break;
                            }
                            string upper = serial.ToUpper();
                            // A base board serial is kept only when it contains a dot.
                            if (!upper.Contains("."))
                            {
                                break;
                            }
                            ResultRow row = new ResultRow();
                            result.Rows.Add(row);
                            string value = "";
                            if (board[result.ColumnNames[0]] != null)
                                value = board[result.ColumnNames[0]].ToString();
                            row.Values.Add(result.ColumnNames[0], value);
                            break;
                        }
                    }
                    break;
                }
                // The hashes are computed whichever source supplied the rows; with no rows,
                // nothing is hashed and FormatResult writes an empty field.
                ComputeHashes(ref result);
            }
            catch (Exception ex)
            {
                notifier?.PostNotice(-1, "E:" + ex.Message);
            }
        }
        //------------------------------------
        // Processor
        //------------------------------------
        private void CollectProcessor()
        {
            // Adds a Vendor row for each processor whose ProcessorId is present and does not match
            // the excluded patterns.
            QueryResult result = new QueryResult(QueryKind.Processor);
            results.Add(result);
            result.ColumnNames.Add("Vendor");
            try
            {
                if (notifier != null)
                    notifier.PostNotice(108014, "");
                SelectQuery query = new SelectQuery("Win32_Processor");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
                foreach (ManagementObject item in searcher.Get())
                {
                    while (true)
                    {
                        if (item["ProcessorId"] == null)
                        {
                            break;
                        }
                        string processorId = item["ProcessorId"].ToString();
                        // An id containing eleven zeros, "00F00F00" or "VIRT" is skipped entirely.
                        if (processorId.Contains("00000000000") || processorId.Contains("00F00F00") || processorId.Contains("VIRT"))
                        {
                            break;
                        }
                        string value = "";
                        try
                        {
                            if (item[result.ColumnNames[0]] != null)
                                value = item[result.ColumnNames[0]].ToString();
                        }
                        catch
                        {
                            value = "";
                        }
                        // Empty vendors add no row, so the fallback below can still apply.
                        if (value != null && value.Length > 0)
                        {
                            ResultRow row = new ResultRow();
                            row.Values.Add(result.ColumnNames[0], value);
                            result.Rows.Add(row);
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                notifier?.PostNotice(-1, "E:" + ex.Message);
            }
            // "INTEL" stands in when no processor qualified, so this result always has at least
            // one row for matching and for CollectNetworkAddresses.
            if (result.Rows.Count == 0)
            {
                ResultRow fallback = new ResultRow();
                fallback.Values.Add(result.ColumnNames[0], "INTEL");
                result.Rows.Add(fallback);
            }
        }
        //------------------------------------
        // Computer system product identity
        //------------------------------------
        private void CollectProductIdentity()
        {
            // Fills a single row with three properties of the first Win32_ComputerSystemProduct
            // object, then hashes the three values together into one number.
            try
            {
                if (notifier != null)
                    notifier.PostNotice(108015, "");
                QueryResult result = new QueryResult(QueryKind.ProductIdentity);
                results.Add(result);
                result.ColumnNames.Add("IdentifyingNumber");
                result.ColumnNames.Add("Version");
                result.ColumnNames.Add("UUID");
                ResultRow row = new ResultRow();
                // The row is added before the query, so the entry always has exactly one row even
                // when WMI returns nothing.
                result.Rows.Add(row);
                try
                {
                    SelectQuery query = new SelectQuery("Win32_ComputerSystemProduct");
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
                    foreach (ManagementObject item in searcher.Get())
                    {
                        for (int column = 0; column <= 2; column++)
                        {
                            string value = "";
                            try
                            {
                                // A property that is null or throws on access is stored as an
                                // empty string, so each of the three columns still gets a key.
                                if (item[result.ColumnNames[column]] != null)
                                {
                                    value = item[result.ColumnNames[column]].ToString();
                                }
                            }
                            catch
                            {
                                value = "";
                            }
                            row.Values.Add(result.ColumnNames[column], value);
                        }
                        // Only the first product object is read; any further objects are ignored.
                        break;
                    }
                }
                catch (Exception ex)
                {
                    notifier?.PostNotice(-1, "E:" + ex.Message);
                }
                // The three values are XORed into one hash, so the field changes if any one of
                // them changes.
                ComputeHashes(ref result);
            }
            catch (Exception ex)
            {
                notifier?.PostNotice(-1, "E:" + ex.Message);
            }
        }
        //------------------------------------
        // Computer system product serial
        //------------------------------------
        private void CollectProductSerial()
        {
            // Works like CollectProductIdentity but with four columns, reading the first product
            // object and hashing all four values into one row hash.
            try
            {
                if (notifier != null)
                    notifier.PostNotice(108016, "");
                QueryResult result = new QueryResult(QueryKind.ProductSerial);
                results.Add(result);
                ResultRow row = new ResultRow();
                result.Rows.Add(row);
                result.ColumnNames.Add("IdentifyingNumber");
                result.ColumnNames.Add("SerialNumber");
                result.ColumnNames.Add("UUID");
                result.ColumnNames.Add("VolumeSerialNumber");
                try
                {
                    if (notifier != null)
                        notifier.PostNotice(108017, "");
                    SelectQuery query = new SelectQuery("Win32_ComputerSystemProduct");
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
                    foreach (ManagementObject item in searcher.Get())
                    {
                        // The loop bound 3 covers the four column names added above; adding a
                        // column means raising it.
                        for (int column = 0; column <= 3; column++)
                        {
                            string value = "";
                            try
                            {
                                if (item[result.ColumnNames[column]] != null)
                                {
                                    value = item[result.ColumnNames[column]].ToString();
                                }
                            }
                            catch
                            {
                                value = "";
                            }
                            row.Values.Add(result.ColumnNames[column], value);
                        }
                        break;
                    }
                }
                catch (Exception ex)
                {
                    notifier?.PostNotice(-1, "E:" + ex.Message);
                }
                if (notifier != null)
                    notifier.PostNotice(108026, "");
                // The hash is computed even after a failed query, from whatever values the row
                // holds.
                ComputeHashes(ref result);
            }
            catch (Exception ex)
            {
                notifier?.PostNotice(-1, "E:" + ex.Message);
            }
        }
        //------------------------------------
        // Disk signature
        //------------------------------------
        private void CollectDiskSignature()
        {
            // Hashes the Signature of the first Win32_DiskDrive object into a single row.
            if (notifier != null)
                notifier.PostNotice(108018, "");
            QueryResult result = new QueryResult(QueryKind.DiskSignature);
            results.Add(result);
            result.ColumnNames.Add("Signature");
            ResultRow row = new ResultRow();
            result.Rows.Add(row);
            try
            {
                SelectQuery query = new SelectQuery("Win32_DiskDrive");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
                foreach (ManagementObject item in searcher.Get())
                {
                    string value = "";
                    try
                    {
                        if (item[result.ColumnNames[0]] != null)
                        {
                            value = item[result.ColumnNames[0]].ToString();
                        }
                    }
                    catch (Exception inner)
                    {
                        value = "";
                        notifier?.PostNotice(-1, "E:" + inner.Message);
                    }
                    row.Values.Add(result.ColumnNames[0], value);
                    // Only the first drive is read, so the result depends on WMI enumeration
                    // order.
                    break;
                }
                ComputeHashes(ref result);
            }
            catch (Exception ex)
            {
                notifier?.PostNotice(-1, "E:" + ex.Message);
            }
        }
        //------------------------------------
        // Machine SID
        //------------------------------------
        private void CollectMachineSid()
        {
            // Tries three ways to get the machine's account-domain SID, stopping at the first
            // non-empty result. The SID is then stored and hashed as a single row.
            if (notifier != null)
                notifier.PostNotice(108019, "");
            string sid = "";
            // sid was just set to empty, so this first method always runs.
            if (sid.Length == 0)
            {
                try
                {
                    if (notifier != null)
                        notifier.PostNotice(108020, "");
                    RegistryChecker checker = new RegistryChecker(notifier);
                    // LookupSid by computer name is used only when the checker's test passes. A
                    // null return makes the next line throw, which falls to the second method.
                    if (checker.IsMachineDisabled())
                    {
                        if (notifier != null)
                            notifier.PostNotice(108021, "");
                        SecurityIdentifier machine = LookupSid(null, SystemInformation.ComputerName);
                        // AccountDomainSid drops the final relative id, so S-1-5-21-1-2-3-500
                        // yields S-1-5-21-1-2-3. Every local account therefore gives the same
                        // value.
                        sid = machine.AccountDomainSid.Value;
                    }
                }
                catch
                {
                    notifier?.PostNotice(-1, "E:ur_solver");
                    sid = "";
                }
            }
            if (sid.Length == 0)
            {
                try
                {
                    // The second method translates the current user, qualified by the computer
                    // name, and keeps that account's domain part.
                    NTAccount account = new NTAccount(SystemInformation.ComputerName, Environment.UserName);
                    SecurityIdentifier accountSid = (SecurityIdentifier)account.Translate(typeof(SecurityIdentifier));
                    sid = accountSid.AccountDomainSid.Value;
                }
                catch
                {
                    notifier?.PostNotice(-1, "E:ur_solver");
                    sid = "";
                }
            }
            if (sid.Length == 0)
            {
                try
                {
                    if (notifier != null)
                        notifier.PostNotice(108022, "");
                    // The third method lists the WMI accounts whose domain is the computer name.
                    SelectQuery query = new SelectQuery("Win32_UserAccount", "Domain=\"" + SystemInformation.ComputerName + "\"");
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
                    foreach (ManagementObject user in searcher.Get())
                    {
                        try
                        {
                            if (notifier != null)
                                notifier.PostNotice(108023, "");
                            string name = user["Name"].ToString();
                            // Only the account named Administrator, in any letter case, is used to
                            // derive the SID.
                            if (name.ToUpper().Equals("ADMINISTRATOR"))
                            {
                                if (notifier != null)
                                    notifier.PostNotice(108024, "");
                                string userSid = user["SID"].ToString();
                                SecurityIdentifier identifier = new SecurityIdentifier(userSid);
                                sid = identifier.AccountDomainSid.Value;
                                if (notifier != null)
                                    notifier.PostNotice(108025, "");
                            }
                        }
                        catch (Exception inner)
                        {
                            sid = "";
                            notifier?.PostNotice(-1, "E:" + inner.Message);
                        }
                        // The loop ends at the first account that produced a SID; an exception for
                        // one account clears sid and moves on to the next.
                        if (sid.Length > 0)
                        {
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    sid = "";
                    notifier?.PostNotice(-1, "E:" + ex.Message);
                }
            }
            // A row is always stored, even when all three methods failed. An empty SID hashes to
            // 0, which FormatResult omits and ValueMatches treats as the empty slot.
            ResultRow row = null;
            QueryResult result = new QueryResult(QueryKind.MachineSid);
            results.Add(result);
            result.ColumnNames.Add("SID");
            row = new ResultRow();
            result.Rows.Add(row);
            row.Values.Add(result.ColumnNames[0], sid);
            ComputeHashes(ref result);
        }

        //------------------------------------
        // Mount points
        //------------------------------------
        private void CollectMountPoints()
        {
            // Collects drive letters from three registry locations. number continues across all
            // three, so each letter gets a unique column name.
            int number = 1;
            QueryResult result = new QueryResult(QueryKind.MountPoints);
            results.Add(result);
            // The key is opened read-only, and using disposes it even if enumeration throws.
            using (RegistryKey mounted = Registry.LocalMachine.OpenSubKey(@"SYSTEM\\MountedDevices", RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey))
            {
                if (mounted != null)
                {
                    string[] names = mounted.GetSubKeyNames();
                    for (int i = 0; i < names.Length; i++)
                    {
                        Guid id;
                        // Only subkeys whose names parse as GUIDs are read; other names are
                        // skipped.
                        if (Guid.TryParse(names[i], out id))
                        {
                            using (RegistryKey sub = mounted.OpenSubKey(names[i]))
                            {
                                string letter = sub.GetValue("DosDevicesLetter") as string;
                                if (letter != null)
                                {
                                    ResultRow row = new ResultRow();
                                    // Each row owns a separate column, so a row holds only its own
                                    // key. Three letters found give columns Mountpoint1 to
                                    // Mountpoint3, one per row.
                                    string column = "Mountpoint" + number.ToString();
                                    result.ColumnNames.Add(column);
                                    result.Rows.Add(row);
                                    row.Values.Add(column, letter.Trim());
                                    number++;
                                }
                            }
                        }
                    }
                }
            }
            // The second source continues the numbering, so a letter found in both places appears
            // twice under different columns.
            using (RegistryKey controlSet = Registry.LocalMachine.OpenSubKey(@"SYSTEM\ControlSet001\Control\MountedDevices", RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey))
            {
                if (controlSet != null)
                {
                    string[] names = controlSet.GetSubKeyNames();
                    for (int i = 0; i < names.Length; i++)
                    {
                        Guid id;
                        if (Guid.TryParse(names[i], out id))
                        {
                            using (RegistryKey sub = controlSet.OpenSubKey(names[i]))
                            {
                                string letter = sub.GetValue("DosDevicesLetter") as string;
                                if (letter != null)
                                {
                                    ResultRow row = new ResultRow();
                                    string column = "Mountpoint" + number.ToString();
                                    result.ColumnNames.Add(column);
                                    result.Rows.Add(row);
                                    row.Values.Add(column, letter.Trim());
                                    number++;
                                }
                            }
                        }
                    }
                }
            }
            // The third source is under the current user's hive, so its results depend on which
            // user runs the code.
            using (RegistryKey explorer = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\MountPoints2", RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey))
            {
                if (explorer != null)
                {
                    string[] names = explorer.GetSubKeyNames();
                    for (int i = 0; i < names.Length; i++)
                    {
                        Guid id;
                        if (Guid.TryParse(names[i], out id))
                        {
                            using (RegistryKey sub = explorer.OpenSubKey(names[i]))
                            {
                                string letter = sub.GetValue("DosDevicesLetter") as string;
                                if (letter != null)
                                {
                                    ResultRow row = new ResultRow();
                                    string column = "Mountpoint" + number.ToString();
                                    result.ColumnNames.Add(column);
                                    result.Rows.Add(row);
                                    row.Values.Add(column, letter.Trim());
                                    number++;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves an account name to its SID through LookupAccountName, with a null system name
        /// meaning the local machine. Returns null when the call fails, for example when a buffer
        /// is too small.
        /// </summary>
        public static SecurityIdentifier LookupSid(string systemName, string accountName)
        {
            SecurityIdentifier sid = null;
            // Both buffers are fixed at 1024 units. On success the API writes the real sizes back
            // through the ref arguments, but they are not used afterwards.
            int sidSize = 1024;
            int domainSize = 1024;
            byte[] sidBytes = new byte[sidSize];
            StringBuilder domain = new StringBuilder(domainSize);
            SidNameUse use;
            if (LookupAccountName(systemName, accountName, sidBytes, ref sidSize, domain, ref domainSize, out use))
            {
                // The SecurityIdentifier constructor reads the SID's own length from the bytes, so
                // the unused tail of the buffer does not matter.
                sid = new SecurityIdentifier(sidBytes, 0);
            }
            return sid;
        }

        /// <summary>
        /// Reduces each row to one 64-bit value by XOR-folding 8-byte blocks of every column's
        /// ASCII bytes. Every key in ColumnNames must exist in each row's Values, or the lookup
        /// throws.
        /// </summary>
        private void ComputeHashes(ref QueryResult result)
        {
            for (int row = 0; row < result.Rows.Count; row++)
            {
                long hash = 0;
                for (int column = 0; column < result.ColumnNames.Count; column++)
                {
                    string value = result.Rows[row].Values[result.ColumnNames[column]];
                    // ASCII encoding turns any character outside 0–127 into '?', so different
                    // non-ASCII strings of the same length can hash alike.
                    byte[] bytes = Encoding.ASCII.GetBytes(value);
                    // Each block packs up to eight bytes little-endian. "ABCDEFGHIJ" gives
                    // 0x4847464544434241 and 0x4A49, whose XOR is 0x4847464544430808.
                    for (int i = 0; i < bytes.Length; i += 8)
                    {
                        long block = bytes[i];
                        block += i + 1 < bytes.Length ? ((long)bytes[i + 1]) << 8 : 0;
                        block += i + 2 < bytes.Length ? ((long)bytes[i + 2]) << 16 : 0;
                        block += i + 3 < bytes.Length ? ((long)bytes[i + 3]) << 24 : 0;
                        block += i + 4 < bytes.Length ? ((long)bytes[i + 4]) << 32 : 0;
                        block += i + 5 < bytes.Length ? ((long)bytes[i + 5]) << 40 : 0;
                        block += i + 6 < bytes.Length ? ((long)bytes[i + 6]) << 48 : 0;
                        block += i + 7 < bytes.Length ? ((long)bytes[i + 7]) << 56 : 0;
                        // XOR makes the result independent of column order, and an empty value
                        // adds nothing; a row of all-empty values hashes to 0.
                        hash ^= block;
                    }
                }
                // A top byte of 0x80 or more makes the stored hash negative, and FormatResult then
                // leaves the row out.
                result.Rows[row].Hash = hash;
            }
        }
        //------------------------------------
        // Variables:
        //------------------------------------
        internal class QueryResult
        {
            /// <summary>
            /// The kind is the key that FindResult searches by.
            /// </summary>
            internal QueryKind Kind;
            /// <summary>
            /// Rows are filled by the collector that created the result. They may be empty when a
            /// query failed.
            /// </summary>
            internal List<ResultRow> Rows;
            /// <summary>
            /// ColumnNames gives the key order FormatResult, ContainsValue and ComputeHashes use to
            /// read each row's Values.
            /// </summary>
            internal List<string> ColumnNames;
            internal QueryResult(QueryKind kind)
            {
                Kind = kind;
                ColumnNames = new List<string>();
                Rows = new List<ResultRow>();
            }
        }
        /// <summary>
        /// One collected record: column values keyed by column name, plus the hash ComputeHashes
        /// derives from them.
        /// </summary>
        internal class ResultRow
        {
            /// <summary>
            /// This stays 0 unless ComputeHashes runs for the row's result.
            /// </summary>
            public long Hash;
            public Dictionary<string, string> Values;
            public ResultRow()
            {
                Values = new Dictionary<string, string>();
            }
        }
        /// <summary>
        /// The constructor sets this to 0, and only the volume collector changes it.
        /// </summary>
        internal int ErrorCode;
        /// <summary>
        /// May be null; every use is guarded or goes through the null-conditional operator.
        /// </summary>
        private Notifications.INotificationSink notifier;
        /// <summary>
        /// Entries are only ever appended. Order matters because FindResult returns the first entry
        /// of each kind.
        /// </summary>
        private List<QueryResult> results;
        /// <summary>
        /// This is set once by the static constructor and shared by every instance.
        /// </summary>
        internal static string Separator;
    }
}
