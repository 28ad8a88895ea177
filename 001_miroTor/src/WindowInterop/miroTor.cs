/*
 * Holds two unrelated parts. WindowMessenger sends a string to another top-level window through
 * the Win32 WM_COPYDATA message, finding that window by class name on every send. The rest is a
 * set of data classes shaped for XmlSerializer. In that set TransferCustomerReports is the root
 * and holds ProductFamilies, a list of ProductFamily entries that Populate can fill from a fixed
 * table. It also holds LicReports, a list of LicReport objects, each a named list of LicReportRow
 * records. The data classes keep private fields behind properties and have public parameterless
 * constructors, which XmlSerializer needs in order to read them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace WindowInterop
{
    internal class WindowMessenger
    {
        /// <summary>
        /// Matches the Win32 COPYDATASTRUCT layout: Tag is the pointer-sized dwData, DataSize the
        /// byte count and Payload the data pointer, marshalled as a null-terminated ANSI string for
        /// the duration of the call.
        /// </summary>
        public struct CopyDataStruct
        {
            public IntPtr Tag;
            public int DataSize;
            [MarshalAs(UnmanagedType.LPStr)]
            public string Payload;
        }

        /// <summary>
        /// SendMessage is synchronous and returns only after the receiving window has handled the
        /// message, which keeps the marshalled Payload buffer alive while the receiver reads it.
        /// </summary>
        [DllImport("user32.DLL", EntryPoint = "SendMessage", CharSet = CharSet.Ansi)]
        public static extern int SendMessage(IntPtr hWnd, uint msg, uint wParam, ref CopyDataStruct data);

        /// <summary>
        /// Passing IntPtr.Zero as the window name makes FindWindow match on class name alone; it
        /// returns IntPtr.Zero when no such window exists.
        /// </summary>
        [DllImport("user32.DLL", EntryPoint = "FindWindow", CharSet = CharSet.Ansi)]
        public static extern IntPtr FindWindow(string className, IntPtr windowName);

        /// <summary>
        /// Does nothing when no window of that class is found. The result of SendMessage is not
        /// read, so the caller learns nothing of how the receiver handled the data.
        /// </summary>
        public void SendCopyData(string text)
        {
            string lpClassName = ResourceStrings.StringTable.GetString(0);
            IntPtr window = FindWindow(lpClassName, IntPtr.Zero);
            if (window != IntPtr.Zero)
            {
                CopyDataStruct copyData;
                // Every message carries this same fixed value as dwData.
                copyData.Tag = (IntPtr)1852405620;
                copyData.Payload = text;
                // The ANSI byte count of the text plus the terminating null.
                copyData.DataSize = System.Text.Encoding.Default.GetByteCount(text) + 1;
                // 74 is WM_COPYDATA (0x4A); wParam is passed as 0.
                SendMessage(window, 74u, 0u, ref copyData);
            }
        }

        /// <summary>
        /// The message is string-table entry 32, the command number in decimal, entry 54, the
        /// argument and entry 62, joined in that order, so those entries decide the format the
        /// receiver sees.
        /// </summary>
        public void SendCommand(int command, string argument)
        {
            string message = ResourceStrings.StringTable.GetString(32) + command.ToString() + ResourceStrings.StringTable.GetString(54) + argument + ResourceStrings.StringTable.GetString(62);
            SendCopyData(message);
        }

        public WindowMessenger()
        {
        }
    }
}

namespace miroTor
{
    /// <summary>
    /// One named group of report rows. Both constructors create an empty Rows list, so Rows is
    /// non-null unless a caller assigns null; XmlSerializer uses the parameterless constructor when
    /// reading.
    /// </summary>
    public class LicReport
    {
        private List<LicReportRow> rows;

        /// <summary>
        /// Never hides the backing field in the debugger's variable windows, so only the property
        /// shows; every field of LicReportRow carries the same attribute.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string name;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool inconsistent;

        /// <summary>
        /// XmlSerializer writes no element when a property equals its DefaultValue. An empty Name
        /// is therefore left out of the file and on reading stays at the "" the constructor set.
        /// </summary>
        [DefaultValue("")]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// A false value is likewise omitted from the XML and reads back as false, the field's
        /// default.
        /// </summary>
        [DefaultValue(false)]
        public bool Inconsistent
        {
            get
            {
                return inconsistent;
            }
            set
            {
                inconsistent = value;
            }
        }

        /// <summary>
        /// Assigning through the setter replaces the list created in the constructor, and with it
        /// what gets serialized.
        /// </summary>
        public List<LicReportRow> Rows
        {
            get
            {
                return rows;
            }
            set
            {
                rows = value;
            }
        }

        public LicReport()
        {
            rows = new List<LicReportRow>();
            Name = "";
        }

        public LicReport(string nm)
        {
            rows = new List<LicReportRow>();
            Name = nm;
        }
    }

    /// <summary>
    /// A flat record of string and int values with no constructor, so each string field starts as
    /// null and each int as 0. Because of the DefaultValue attributes, XmlSerializer omits a string
    /// equal to "" and an int equal to 0. Such a member reads back as null or 0, so code that reads
    /// a loaded row should allow for null where "" was written.
    /// </summary>
    public class LicReportRow
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string product;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int productId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string version;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string rentalBegin;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string rentalEnd;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string type;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string updates;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string user;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string activation;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string pc;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string eMail;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string company;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string textValidity;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int users;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int uid;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int licSum;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int licUsable;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int licActivations;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int licFree;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int freeUpdates;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int freeVersions;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int activatedVersions;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int desiredUpdates;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string lastMaintenance;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string maintenanceElapsed;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string newVersion;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string newVersionLicenses;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string key;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string comment;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int versionsUsableTextColor;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int newVersionTextColor;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int versionsActivatedDifference;

        [DefaultValue("")]
        public string Product
        {
            get
            {
                return product;
            }
            set
            {
                product = value;
            }
        }

        [DefaultValue(0)]
        public int ProductId
        {
            get
            {
                return productId;
            }
            set
            {
                productId = value;
            }
        }

        [DefaultValue("")]
        public string Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }

        /// <summary>
        /// Kept as text, not a date type, so the serializer copies it as it stands without parsing
        /// or checking its format.
        /// </summary>
        [DefaultValue("")]
        public string RentalBegin
        {
            get
            {
                return rentalBegin;
            }
            set
            {
                rentalBegin = value;
            }
        }

        [DefaultValue("")]
        public string RentalEnd
        {
            get
            {
                return rentalEnd;
            }
            set
            {
                rentalEnd = value;
            }
        }

        [DefaultValue("")]
        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        [DefaultValue("")]
        public string Updates
        {
            get
            {
                return updates;
            }
            set
            {
                updates = value;
            }
        }

        [DefaultValue("")]
        public string User
        {
            get
            {
                return user;
            }
            set
            {
                user = value;
            }
        }

        [DefaultValue("")]
        public string Activation
        {
            get
            {
                return activation;
            }
            set
            {
                activation = value;
            }
        }

        [DefaultValue("")]
        public string PC
        {
            get
            {
                return pc;
            }
            set
            {
                pc = value;
            }
        }

        [DefaultValue("")]
        public string EMail
        {
            get
            {
                return eMail;
            }
            set
            {
                eMail = value;
            }
        }

        [DefaultValue("")]
        public string Company
        {
            get
            {
                return company;
            }
            set
            {
                company = value;
            }
        }

        [DefaultValue("")]
        public string TextValidity
        {
            get
            {
                return textValidity;
            }
            set
            {
                textValidity = value;
            }
        }

        [DefaultValue(0)]
        public int Users
        {
            get
            {
                return users;
            }
            set
            {
                users = value;
            }
        }

        [DefaultValue(0)]
        public int UID
        {
            get
            {
                return uid;
            }
            set
            {
                uid = value;
            }
        }

        [DefaultValue(0)]
        public int LicSum
        {
            get
            {
                return licSum;
            }
            set
            {
                licSum = value;
            }
        }

        [DefaultValue(0)]
        public int LicUsable
        {
            get
            {
                return licUsable;
            }
            set
            {
                licUsable = value;
            }
        }

        [DefaultValue(0)]
        public int LicActivations
        {
            get
            {
                return licActivations;
            }
            set
            {
                licActivations = value;
            }
        }

        [DefaultValue(0)]
        public int LicFree
        {
            get
            {
                return licFree;
            }
            set
            {
                licFree = value;
            }
        }

        [DefaultValue(0)]
        public int FreeUpdates
        {
            get
            {
                return freeUpdates;
            }
            set
            {
                freeUpdates = value;
            }
        }

        [DefaultValue(0)]
        public int FreeVersions
        {
            get
            {
                return freeVersions;
            }
            set
            {
                freeVersions = value;
            }
        }

        [DefaultValue(0)]
        public int ActivatedVersions
        {
            get
            {
                return activatedVersions;
            }
            set
            {
                activatedVersions = value;
            }
        }

        [DefaultValue(0)]
        public int DesiredUpdates
        {
            get
            {
                return desiredUpdates;
            }
            set
            {
                desiredUpdates = value;
            }
        }

        [DefaultValue("")]
        public string LastMaintenance
        {
            get
            {
                return lastMaintenance;
            }
            set
            {
                lastMaintenance = value;
            }
        }

        [DefaultValue("")]
        public string MaintenanceElapsed
        {
            get
            {
                return maintenanceElapsed;
            }
            set
            {
                maintenanceElapsed = value;
            }
        }

        [DefaultValue("")]
        public string NewVersion
        {
            get
            {
                return newVersion;
            }
            set
            {
                newVersion = value;
            }
        }

        [DefaultValue("")]
        public string NewVersionLicenses
        {
            get
            {
                return newVersionLicenses;
            }
            set
            {
                newVersionLicenses = value;
            }
        }

        [DefaultValue("")]
        public string Key
        {
            get
            {
                return key;
            }
            set
            {
                key = value;
            }
        }

        [DefaultValue("")]
        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
            }
        }

        [DefaultValue(0)]
        public int VersionsUsableTextColor
        {
            get
            {
                return versionsUsableTextColor;
            }
            set
            {
                versionsUsableTextColor = value;
            }
        }

        [DefaultValue(0)]
        public int NewVersionTextColor
        {
            get
            {
                return newVersionTextColor;
            }
            set
            {
                newVersionTextColor = value;
            }
        }

        [DefaultValue(0)]
        public int VersionsActivatedDifference
        {
            get
            {
                return versionsActivatedDifference;
            }
            set
            {
                versionsActivatedDifference = value;
            }
        }
    }

    /// <summary>
    /// Wraps the list of LicReport objects so that it appears as its own element under the root;
    /// the constructor creates the list empty.
    /// </summary>
    public class LicReports
    {
        private List<LicReport> reports;

        public List<LicReport> Reports
        {
            get
            {
                return reports;
            }
            set
            {
                reports = value;
            }
        }

        public LicReports()
        {
            reports = new List<LicReport>();
        }
    }

    /// <summary>
    /// ProdFams has only a getter. XmlSerializer still fills such a read-only list when reading, by
    /// adding items to the list the constructor created.
    /// </summary>
    public class ProductFamilies
    {
        private List<ProductFamily> prodFams;

        public List<ProductFamily> ProdFams
        {
            get
            {
                return prodFams;
            }
        }

        /// <summary>
        /// Leaves the list empty rather than calling Populate, so a deserialized object holds only
        /// the entries read from the file, not the built-in table as well.
        /// </summary>
        public ProductFamilies()
        {
            prodFams = new List<ProductFamily>();
        }

        /// <summary>
        /// Appends 44 fixed entries without clearing first, so a second call duplicates all of
        /// them. The first argument differs in every entry (1 to 45, without 17). The second forms
        /// groups 1 to 7 and 100, and the third counts up from 1 within each group. The fourth is 0
        /// unless several entries share the same second and third values, in which case it numbers
        /// them 1, 2, 3 and so on, as with 2, 3 and 18 under (1, 1).
        /// </summary>
        internal void Populate()
        {
            prodFams.Add(new ProductFamily(2, 1, 1, 1));
            prodFams.Add(new ProductFamily(3, 1, 1, 2));
            prodFams.Add(new ProductFamily(18, 1, 1, 3));
            prodFams.Add(new ProductFamily(1, 1, 2, 0));
            prodFams.Add(new ProductFamily(24, 1, 3, 0));
            prodFams.Add(new ProductFamily(4, 1, 4, 0));
            prodFams.Add(new ProductFamily(5, 1, 5, 0));
            prodFams.Add(new ProductFamily(6, 1, 6, 0));
            prodFams.Add(new ProductFamily(13, 1, 7, 0));
            prodFams.Add(new ProductFamily(14, 1, 8, 0));
            prodFams.Add(new ProductFamily(20, 1, 9, 0));
            prodFams.Add(new ProductFamily(43, 1, 10, 0));
            prodFams.Add(new ProductFamily(7, 2, 1, 1));
            prodFams.Add(new ProductFamily(8, 2, 1, 2));
            prodFams.Add(new ProductFamily(9, 2, 1, 3));
            prodFams.Add(new ProductFamily(27, 2, 1, 4));
            prodFams.Add(new ProductFamily(16, 2, 2, 0));
            prodFams.Add(new ProductFamily(25, 2, 3, 0));
            prodFams.Add(new ProductFamily(12, 2, 4, 0));
            prodFams.Add(new ProductFamily(10, 2, 5, 1));
            prodFams.Add(new ProductFamily(11, 2, 5, 2));
            prodFams.Add(new ProductFamily(28, 2, 6, 0));
            prodFams.Add(new ProductFamily(35, 2, 7, 0));
            prodFams.Add(new ProductFamily(36, 2, 8, 0));
            prodFams.Add(new ProductFamily(37, 2, 9, 0));
            prodFams.Add(new ProductFamily(38, 2, 10, 0));
            prodFams.Add(new ProductFamily(32, 2, 11, 0));
            prodFams.Add(new ProductFamily(34, 2, 12, 0));
            prodFams.Add(new ProductFamily(29, 3, 1, 0));
            prodFams.Add(new ProductFamily(33, 3, 2, 0));
            prodFams.Add(new ProductFamily(30, 3, 3, 0));
            prodFams.Add(new ProductFamily(31, 3, 4, 0));
            prodFams.Add(new ProductFamily(42, 4, 1, 0));
            prodFams.Add(new ProductFamily(41, 4, 2, 0));
            prodFams.Add(new ProductFamily(40, 4, 3, 0));
            prodFams.Add(new ProductFamily(39, 4, 4, 0));
            prodFams.Add(new ProductFamily(19, 5, 1, 0));
            prodFams.Add(new ProductFamily(21, 5, 2, 0));
            prodFams.Add(new ProductFamily(22, 6, 1, 0));
            prodFams.Add(new ProductFamily(23, 6, 2, 0));
            prodFams.Add(new ProductFamily(26, 6, 3, 0));
            prodFams.Add(new ProductFamily(44, 7, 1, 0));
            prodFams.Add(new ProductFamily(45, 7, 2, 0));
            prodFams.Add(new ProductFamily(15, 100, 1, 0));
        }
    }

    /// <summary>
    /// The XML root element is CustomerReports in the namespace "zalvero". Renaming either breaks
    /// reading of existing files.
    /// </summary>
    [XmlRoot(Namespace = "zalvero", ElementName = "CustomerReports", IsNullable = true)]
    public class TransferCustomerReports
    {
        private ProductFamilies productFamilies;
        private LicReports licReports;

        public ProductFamilies ProductFamilies
        {
            get
            {
                return productFamilies;
            }
            set
            {
                productFamilies = value;
            }
        }

        public LicReports LicReports
        {
            get
            {
                return licReports;
            }
            set
            {
                licReports = value;
            }
        }

        /// <summary>
        /// Both members start null and XmlSerializer writes no element for a null member. A fresh
        /// instance therefore serializes as an empty root until ProductFamilies and LicReports are
        /// assigned, and reading a file that lacks them leaves them null.
        /// </summary>
        public TransferCustomerReports()
        {
            productFamilies = null;
            licReports = null;
        }
    }
}
