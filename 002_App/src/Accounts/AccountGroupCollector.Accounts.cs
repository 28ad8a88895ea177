/*
 * Finds the account domain SID of the current machine or user through up to three fallback lookups
 * and records it as a one-row table. Each lookup runs only while the result is still empty, and
 * any failure is logged and resets the result to empty so the next lookup is tried. The lookups
 * are a LookupAccountSid call on the user's domain name when the machine is a domain member,
 * translation of the current user's account name, and a WMI query. The outcome, which may be
 * empty, is then added to Tables and passed to CompleteGroup.
 */
using System;
using System.Management;
using System.Security.Principal;
using Accounts;
using htX0FfOoWeu09dlTW6J;
using Logging;
using uBmkBnHkmIGY0C86eGl;

namespace Accounts
{
    internal partial class AccountGroupCollector
    {
        private void CollectAccountGroups()
        {
            if (Logger != null)
                ((ILogger)Logger).LogMessage(108019, "");

            // An empty string marks "not found yet" for every stage below.
            string domainSid = "";

            if (domainSid.Length == 0)
            {
                try
                {
                    if (Logger != null)
                        ((ILogger)Logger).LogMessage(108020, "");

                    AccessChecker checker = new AccessChecker((ILogger)Logger);
                    // Domain membership is checked first, so a machine outside a domain skips
                    // straight to the account-name fallback.
                    if (checker.IsDomainMember())
                    {
                        if (Logger != null)
                            ((ILogger)Logger).LogMessage(108021, "");

                        SecurityIdentifier accountSid = (SecurityIdentifier)LookupAccountSid(null, Environment.UserDomainName);
                        // AccountDomainSid drops the final relative ID, so S-1-5-21-x-y-z-1001
                        // becomes S-1-5-21-x-y-z.
                        domainSid = accountSid.AccountDomainSid.ToString();
                    }
                }
                catch
                {
                    if (Logger != null)
                        ((ILogger)Logger).LogMessage(-1, LookupText(4068));
                    domainSid = "";
                }
            }

            if (domainSid.Length == 0)
            {
                try
                {
                    NTAccount account = new NTAccount(Environment.UserDomainName, Environment.UserName);
                    SecurityIdentifier userSid = (SecurityIdentifier)account.Translate(typeof(SecurityIdentifier));
                    domainSid = userSid.AccountDomainSid.Value;
                }
                catch
                {
                    if (Logger != null)
                        ((ILogger)Logger).LogMessage(-1, LookupText(4068));
                    domainSid = "";
                }
            }

            if (domainSid.Length == 0)
            {
                try
                {
                    if (Logger != null)
                        ((ILogger)Logger).LogMessage(108022, "");

                    SelectQuery query = new SelectQuery(ResourceLookup.GetString(4088), LookupText(4126));
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);

                    foreach (ManagementObject item in searcher.Get())
                    {
                        try
                        {
                            if (Logger != null)
                                ((ILogger)Logger).LogMessage(108023, "");

                            string name = item[LookupText(4172)].ToString();
                            // Only the item's name is uppercased, so the text it is compared with
                            // must already be in upper case to match.
                            if (name.ToUpper().Equals(LookupText(3470)))
                            {
                                if (Logger != null)
                                    ((ILogger)Logger).LogMessage(108024, "");

                                string sidText = item[LookupText(4200)].ToString();
                                SecurityIdentifier sid = new SecurityIdentifier(sidText);
                                domainSid = sid.AccountDomainSid.ToString();

                                if (Logger != null)
                                    ((ILogger)Logger).LogMessage(108025, "");
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one item clears the result and the loop moves on to the
                            // next item.
                            domainSid = "";
                            if (Logger != null)
                                ((ILogger)Logger).LogMessage(-1, LookupText(1072) + ex.Message);
                        }

                        // The first item that yields a SID ends the search.
                        if (domainSid.Length > 0)
                            break;
                    }
                }
                catch (Exception ex)
                {
                    domainSid = "";
                    if (Logger != null)
                        ((ILogger)Logger).LogMessage(-1, LookupText(1072) + ex.Message);
                }
            }

            AccountProperties properties = null;
            // The table has one column and one row, and the row holds the SID, or an empty string
            // when every lookup failed.
            AccountGroup group = new AccountGroup(FilterOp.DomainSid);
            Tables.Add(group);
            group.PropertyNames.Add(LookupText(4200));
            properties = new AccountProperties();
            group.Entries.Add(properties);
            properties.Values.Add(group.PropertyNames[0], domainSid);
            CompleteGroup(ref group);
        }
    }
}
