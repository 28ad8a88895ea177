/*
 * Builds an IP-address account group from the MAC-address group, which must already be loaded:
 * each listed MAC is matched against the machine's network interfaces, and their static IPv4 or
 * link-local IPv6 addresses become rows. An interface that yields no address falls back to a
 * registry lookup under HKEY_LOCAL_MACHINE keyed by its interface Id. If nothing is found, one
 * default row is added. Any exception stops loading and logs a message, keeping the rows already
 * added.
 */
namespace Accounts
{
    using System;
    using System.Net.Sockets;
    using System.Net.NetworkInformation;
    using Microsoft.Win32;
    
    
    internal partial class AccountGroupCollector
    {
        
        internal void Load()
        {
            if ((this.Logger != null))
            {
                ((Logging.ILogger)(this.Logger)).LogMessage(108018, "");
            }
            try
            {
                AccountGroupCollector.AccountGroup group = new AccountGroupCollector.AccountGroup(AccountGroupCollector.FilterOp.IpAddress);
                // The group is added to Tables before it is filled, so it stays registered even
                // when an exception stops loading part way.
                this.Tables.Add(group);
                group.Columns.Add(((string)(DecodeString(3176))));
                // Without a MAC-address group, no interface is examined and the group ends up with
                // only the fallback row.
                AccountGroupCollector.AccountGroup macGroup = this.FindGroup(AccountGroupCollector.FilterOp.MacAddress);
                if ((macGroup != null))
                {
                    // The interface list is read once and reused for every MAC row. A MAC that
                    // matches several interfaces adds addresses from each, and repeated MAC rows
                    // add duplicate entries.
                    NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
                    for (int row = 0; row < macGroup.Rows.Count; row++)
                    {
                        string macText = macGroup.Rows[row].Values[macGroup.Columns[0]];
                        // The colons are stripped before PhysicalAddress.Parse is called, so
                        // "00:1A:2B:3C:4D:5E" becomes "001A2B3C4D5E".
                        string[] macParts = macText.Split(':');
                        string mac = "";
                        for (int part = 0; part < macParts.Length; part++)
                        {
                            mac = mac + macParts[part];
                        }
                        PhysicalAddress macAddress = PhysicalAddress.Parse(mac);
                        for (int index = 0; index < interfaces.Length; index++)
                        {
                            NetworkInterface nic = interfaces[index];
                            if ((nic == null) || !macAddress.Equals(nic.GetPhysicalAddress()))
                            {
                                continue;
                            }
                            // found decides whether the registry lookup runs for this interface.
                            bool found = false;
                            IPInterfaceProperties ipProperties = nic.GetIPProperties();
                            if ((ipProperties.UnicastAddresses != null))
                            {
                                for (int number = 0; number < ipProperties.UnicastAddresses.Count; number++)
                                {
                                    UnicastIPAddressInformation unicast = ipProperties.UnicastAddresses[number];
                                    if ((unicast == null))
                                    {
                                        continue;
                                    }
                                    string ip = "";
                                    if ((unicast.Address.AddressFamily == AddressFamily.InterNetwork))
                                    {
                                        IPv4InterfaceProperties ipv4 = ipProperties.GetIPv4Properties();
                                        if ((ipv4 != null) && !ipv4.IsDhcpEnabled)
                                        {
                                            byte[] bytes = unicast.Address.GetAddressBytes();
                                            if ((bytes.Length >= 2) && ((bytes[0] != 169) || (bytes[1] != 254)))
                                            {
                                                ip = unicast.Address.ToString();
                                            }
                                        }
                                    }
                                    else if ((unicast.Address.AddressFamily == AddressFamily.InterNetworkV6) && unicast.Address.IsIPv6LinkLocal)
                                    {
                                        // Link-local IPv6 text can carry a zone suffix after '%'.
                                        // For fe80::1%12, only fe80::1 is stored. Other IPv6
                                        // addresses leave ip empty and are ignored.
                                        string scopedText = unicast.Address.ToString();
                                        try
                                        {
                                            string[] scoped = scopedText.Split('%');
                                            ip = (scoped.Length == 0) ? "" : scoped[0];
                                        }
                                        catch
                                        {
                                            ip = "";
                                        }
                                    }
                                    // Only a non-empty ip becomes a row, so filtered-out addresses
                                    // never mark the interface as found.
                                    if ((ip.Length > 0))
                                    {
                                        AccountGroupCollector.AccountProperties entry = new AccountGroupCollector.AccountProperties();
                                        entry.Values.Add(group.Columns[0], ip);
                                        group.Rows.Add(entry);
                                        found = true;
                                    }
                                }
                            }
                            if (!found)
                            {
                                // The interface Id sits between two fixed parts of the path, so
                                // each interface is looked up under its own subkey.
                                string keyPath = string.Concat(((string)(DecodeString(3198))), nic.Id, ((string)(DecodeString(3270))));
                                RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath);
                                if ((key != null))
                                {
                                    try
                                    {
                                        object dhcpValue = key.GetValue(((string)(DecodeString(3308))));
                                        // The registry address is used only when this value reads
                                        // as zero. Only the first array entry is taken, and only
                                        // if it has four dot-separated parts whose first two do
                                        // not match the two excluded values.
                                        if (((int)(dhcpValue)) == 0)
                                        {
                                            string[] addresses = ((string[])(key.GetValue(((string)(DecodeString(3176))))));
                                            if ((addresses.Length != 0))
                                            {
                                                string[] octets = addresses[0].Split('.');
                                                if ((octets.Length == 4)
                                                            && !((octets[0] == ((string)(DecodeString(3332))))
                                                                && (octets[1] == ((string)(DecodeString(3342))))))
                                                {
                                                    AccountGroupCollector.AccountProperties entry = new AccountGroupCollector.AccountProperties();
                                                    entry.Values.Add(group.Columns[0], addresses[0]);
                                                    group.Rows.Add(entry);
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    finally
                                    {
                                        // The key is closed whether or not reading its values
                                        // threw.
                                        key.Close();
                                    }
                                }
                            }
                        }
                    }
                }
                // When no interface or registry entry gave an address, a single fixed row is
                // added, so normal completion never leaves the group empty.
                if ((group.Rows.Count == 0))
                {
                    AccountGroupCollector.AccountProperties fallback = new AccountGroupCollector.AccountProperties();
                    fallback.Values.Add(group.Columns[0], ((string)(DecodeString(3352))));
                    group.Rows.Add(fallback);
                }
            }
            catch (Exception eC)
            {
                // Failures reach this handler, including MAC text that PhysicalAddress.Parse
                // rejects. They are logged as a fixed prefix followed by the exception message.
                if ((this.Logger != null))
                {
                    ((Logging.ILogger)(this.Logger)).LogMessage(-1, ((string)(DecodeString(1072))) + eC.Message);
                }
            }
        }
    }
}
