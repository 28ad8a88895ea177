/*
 * Builds three hardware tables (battery, video controller and total physical memory), each from a
 * WMI query. Each method registers a new AccountGroup in Tables before filling it, adds its column
 * names, and uses one AccountProperties row. It copies the first WMI instance's value for each
 * column into that row as a string, then passes the group to CompleteGroup. Failures go to Logger
 * as messages with code -1.
 */
using System;
using System.Management;

namespace Accounts
{
    internal partial class AccountGroupCollector
    {
private void CollectDiskTables()
{
    try
    {
        if (Logger != null)
        {
            ((Logging.ILogger)Logger).LogMessage(108015, "");
        }
        // The group is added to Tables before any query runs, so it stays listed even when the WMI
        // part fails, possibly with an empty row.
        AccountGroup group = new AccountGroup(FilterOp.Battery);
        Tables.Add(group);
        group.ColumnNames.Add("BatteryStatus");
        // This column name comes from a resource string and is also used as the WMI property name.
        // If Win32_Battery has no such property, the inner catch records "" for it.
        group.ColumnNames.Add(Localization2.ResourceLookup.GetString(1522));
        group.ColumnNames.Add("EstimatedChargeRemaining");
        AccountProperties properties = new AccountProperties();
        group.Rows.Add(properties);
        try
        {
            SelectQuery q = new SelectQuery("Select * from Win32_Battery");
            ManagementObjectSearcher search = new ManagementObjectSearcher(q);
            foreach (ManagementObject mo in search.Get())
            {
                int i = 0;
                // Indexes 0 to 2 match exactly the three column names added above. Adding a column
                // means raising the bound in the while condition.
                do
                {
                    string strValue = "";
                    try
                    {
                        if (mo[group.ColumnNames[i]] != null)
                        {
                            strValue = mo[group.ColumnNames[i]].ToString();
                        }
                    }
                    catch { strValue = ""; }
                    // A null property or a failed read is stored as "" rather than being left out,
                    // so the row has one field for each column.
                    properties.Fields.Add(group.ColumnNames[i], strValue);
                    i++;
                } while (i <= 2);
                // Only the first battery instance is recorded. If the query returns no instances,
                // the row keeps no fields.
                break;
            }
        }
        catch (Exception ex)
        {
            if (Logger != null)
            {
                ((Logging.ILogger)Logger).LogMessage(-1, "ERROR: " + (ex.Message));
            }
        }
        // This sits outside the inner try, so the group is completed even after a query error.
        CompleteGroup(ref group);
    }
    catch (Exception ex)
    {
        if (Logger != null)
        {
            ((Logging.ILogger)Logger).LogMessage(-1, "ERROR: " + (ex.Message));
        }
    }
}

private void CollectNetworkTables()
{
    try
    {
        if (Logger != null)
        {
            ((Logging.ILogger)Logger).LogMessage(108016, "");
        }
        AccountGroup group = new AccountGroup(FilterOp.VideoController);
        Tables.Add(group);
        // Here the row is attached before the columns are named. The order does not matter, since
        // fields are only added later.
        AccountProperties properties = new AccountProperties();
        group.Rows.Add(properties);
        group.ColumnNames.Add("GraphicsCardCaption");
        group.ColumnNames.Add("AdapterRAM");
        group.ColumnNames.Add("DriverVersion");
        try
        {
            if (Logger != null)
            {
                ((Logging.ILogger)Logger).LogMessage(108017, "");
            }
            SelectQuery q = new SelectQuery("Select * from Win32_VideoController");
            ManagementObjectSearcher search = new ManagementObjectSearcher(q);
            foreach (ManagementObject mo in search.Get())
            {
                int i = 0;
                do
                {
                    string strValue = "";
                    try
                    {
                        if (mo[group.ColumnNames[i]] != null)
                        {
                            strValue = mo[group.ColumnNames[i]].ToString();
                        }
                    }
                    catch { strValue = ""; }
                    // The values are stored in their WMI string form. AdapterRAM, for example,
                    // becomes its numeric text.
                    properties.Fields.Add(group.ColumnNames[i], strValue);
                    i++;
                } while (i <= 2);
                break;
            }
        }
        catch (Exception ex)
        {
            if (Logger != null)
            {
                ((Logging.ILogger)Logger).LogMessage(-1, "ERROR: " + (ex.Message));
            }
        }
        // This message is logged whether or not the query succeeded.
        if (Logger != null)
        {
            ((Logging.ILogger)Logger).LogMessage(108026, "");
        }
        CompleteGroup(ref group);
    }
    catch (Exception ex)
    {
        if (Logger != null)
        {
            ((Logging.ILogger)Logger).LogMessage(-1, "ERROR: " + (ex.Message));
        }
    }
}

/// <summary>
/// Unlike the two methods above, this one has no outer try. An exception before the query block
/// propagates to the caller.
/// </summary>
private void CollectSingleTable()
{
    if (Logger != null)
    {
        ((Logging.ILogger)Logger).LogMessage(108018, "");
    }
    AccountGroup group = new AccountGroup(FilterOp.Memory);
    Tables.Add(group);
    group.ColumnNames.Add("TotalPhysicalMemory");
    AccountProperties properties = new AccountProperties();
    group.Rows.Add(properties);
    try
    {
        // Only TotalPhysicalMemory is selected, and only the first Win32_ComputerSystem instance
        // is kept, because of the break.
        SelectQuery q = new SelectQuery("Select TotalPhysicalMemory from Win32_ComputerSystem");
        ManagementObjectSearcher search = new ManagementObjectSearcher(q);
        foreach (ManagementObject mo in search.Get())
        {
            string strValue = "";
            try
            {
                if (mo[group.ColumnNames[0]] != null)
                {
                    strValue = mo[group.ColumnNames[0]].ToString();
                }
            }
            catch (Exception ex)
            {
                strValue = "";
                if (Logger != null)
                {
                    ((Logging.ILogger)Logger).LogMessage(-1, "ERROR: " + (ex.Message));
                }
            }
            properties.Fields.Add((group.ColumnNames[0]), strValue);
            break;
        }
        // CompleteGroup is inside the try here, so a query failure skips it, and the group is left
        // in Tables without being completed.
        CompleteGroup(ref group);
    }
    catch (Exception ex)
    {
        if (Logger != null)
        {
            ((Logging.ILogger)Logger).LogMessage(-1, "ERROR: " + (ex.Message));
        }
    }
}
    }
}
