/*
 * Supplies fixed name strings for the licensing code. Some members return literals. The others
 * fetch their text from ResourceStrings.StringTable.Cjvtf0fWIq by a numeric index on every read,
 * with no caching, so their values exist only in that table. The class holds no state and has only
 * static members.
 */
namespace LicenseResources
{
    internal class ResourceNames
    {
        /// <summary>
        /// Exposed as a method, unlike most members here, so callers invoke it with parentheses.
        /// Its text comes from the table, not from a literal.
        /// </summary>
        internal static string GetRootKey()
        {
            return ResourceStrings.StringTable.Cjvtf0fWIq(2640);
        }

        /// <summary>
        /// Fetched from the table at index 2648 on each access, and the result is not kept.
        /// </summary>
        internal static string Licences
        {
            get
            {
                return ResourceStrings.StringTable.Cjvtf0fWIq(2648);
            }
        }

        /// <summary>
        /// Like GetRootKey, this is a method that reads a table entry on every call.
        /// </summary>
        internal static string GetStoreRoot()
        {
            return ResourceStrings.StringTable.Cjvtf0fWIq(2668);
        }

        /// <summary>
        /// A table lookup at index 2674, so its text cannot be seen in this file. Changing the
        /// index changes which stored string every caller receives.
        /// </summary>
        internal static string GetConfigRoot()
        {
            return ResourceStrings.StringTable.Cjvtf0fWIq(2674);
        }

        /// <summary>
        /// Literal names such as this one are returned exactly as written. Callers that compare or
        /// build keys with them depend on the exact characters, including case.
        /// </summary>
        internal static string Fingerprint
        {
            get
            {
                return "FP";
            }
        }

        internal static string Products
        {
            get
            {
                return "Products";
            }
        }

        internal static string Product
        {
            get
            {
                // Unlike Products, which is a literal, the singular name comes from the table, so
                // the two are not derived from each other.
                return ResourceStrings.StringTable.Cjvtf0fWIq(1660);
            }
        }

        internal static string SvcNetLicences
        {
            get
            {
                return "SvcNetLicences";
            }
        }

        internal static string UserData
        {
            get
            {
                return "UserData";
            }
        }

        internal static string Updates
        {
            get
            {
                return "Updates";
            }
        }

        internal static string ErrorMsgs
        {
            get
            {
                return "ErrorMsgs";
            }
        }

        internal static string InfoMsgs
        {
            get
            {
                return "InfoMsgs";
            }
        }

        internal static string Msg
        {
            get
            {
                return "Msg";
            }
        }

        internal static string InstProducts
        {
            get
            {
                return "InstProducts";
            }
        }

        /// <summary>
        /// InstProducts32 and InstProducts64 are separate literals from InstProducts. Renaming one
        /// does not affect the others.
        /// </summary>
        internal static string InstProducts32
        {
            get
            {
                return "InstProducts32";
            }
        }

        internal static string InstProducts64
        {
            get
            {
                return "InstProducts64";
            }
        }

        internal static string InstProd
        {
            get
            {
                return "InstProd";
            }
        }

        internal static string Times
        {
            get
            {
                return ResourceStrings.StringTable.Cjvtf0fWIq(2944);
            }
        }

        /// <summary>
        /// Returns the short literal "Sig", not the property name. Fingerprint and FileTypes
        /// likewise return abbreviations.
        /// </summary>
        internal static string Signature
        {
            get
            {
                return "Sig";
            }
        }

        internal static string FileTypes
        {
            get
            {
                return "FT";
            }
        }

        internal static string LnInfos
        {
            get
            {
                return ResourceStrings.StringTable.Cjvtf0fWIq(2976);
            }
        }

        /// <summary>
        /// LnInfo is a literal while its plural LnInfos is a table entry, so the two are maintained
        /// in different places.
        /// </summary>
        internal static string LnInfo
        {
            get
            {
                return "LnInfo";
            }
        }

        internal static string ServiceInterface
        {
            get
            {
                return ResourceStrings.StringTable.Cjvtf0fWIq(3010);
            }
        }

        internal static string UpdFile
        {
            get
            {
                return "UpdFile";
            }
        }

        internal static string Keys
        {
            get
            {
                return "Keys";
            }
        }

        internal static string Key
        {
            get
            {
                return "Key";
            }
        }

        internal static string Dongles
        {
            get
            {
                return ResourceStrings.StringTable.Cjvtf0fWIq(3066);
            }
        }

        internal static string Dongle
        {
            get
            {
                return ResourceStrings.StringTable.Cjvtf0fWIq(3084);
            }
        }

        /// <summary>
        /// The returned text is spelled "WebLicenses", which differs from the member name. Callers
        /// receive this exact string.
        /// </summary>
        internal static string WebLicences
        {
            get
            {
                return "WebLicenses";
            }
        }

        internal static string ProductFamilies
        {
            get
            {
                return ResourceStrings.StringTable.Cjvtf0fWIq(3126);
            }
        }

        internal static string ProductFamily
        {
            get
            {
                return ResourceStrings.StringTable.Cjvtf0fWIq(3160);
            }
        }

        internal static string SvrState
        {
            get
            {
                return ResourceStrings.StringTable.Cjvtf0fWIq(3190);
            }
        }

        /// <summary>
        /// Like every literal here, it returns the same interned string instance on each read.
        /// </summary>
        internal static string Maintenance
        {
            get
            {
                return "Maintenance";
            }
        }
    }
}
