/*
 * Supplies application folder paths and fixed names to the licensing code, and grants the built-in
 * Users group full control over a given file or folder. The two base folders are read once into
 * static fields from the CommonApplicationData and ProgramFiles special folders, and most getters
 * append a string-table suffix to one of them. Both interfaces are implemented explicitly. Each
 * App.Output.ILicenceInfo member forwards through Paths to one LicensingContracts.ILicenseInfo
 * member, so both interfaces return the same values.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;



namespace SecurityAccess
{
    class UsersAccessGranter : LicensingContracts.ILicenseInfo, App.Output.ILicenceInfo
    {
        /// <summary>
        /// Static initializers run once, on first use of the type, so these folders stay fixed for
        /// the life of the process.
        /// </summary>
        private static string commonDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);



        private static string programFilesFolder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        /// <summary>
        /// Adds an allow rule giving BUILTIN\Users full control of an existing file. The group is
        /// resolved by well-known SID, so this does not depend on the group's localized name. A
        /// missing file, or any failure such as lacking the right to change the ACL, does nothing.
        /// </summary>
        void LicensingContracts.ILicenseInfo.SetLicenceKey(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    // The existing ACL is read, extended and written back, so the entries already
                    // on the file are kept.
                    FileSecurity fileSecurity = File.GetAccessControl(filePath);
                    fileSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.FullControl, AccessControlType.Allow));
                    File.SetAccessControl(filePath, fileSecurity);
                }
            }
            catch
            {
            }

        }
        /// <summary>
        /// Same grant as SetLicenceKey, but for a directory. The rule is built without inheritance
        /// flags, so it covers the folder itself and not the files or subfolders inside it.
        /// </summary>
        void LicensingContracts.ILicenseInfo.SetOwner(string folderPath)
        {
            try
            {
                if (Directory.Exists(folderPath))
                {
                    DirectorySecurity folderSecurity = Directory.GetAccessControl(folderPath);
                    folderSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.FullControl, AccessControlType.Allow));
                    Directory.SetAccessControl(folderPath, folderSecurity);
                }
            }
            catch
            {
            }

        }
        /// <summary>
        /// The value returned comes from the helper that is called, not from the member's name; for
        /// example, GetLicenceKey returns the common application data folder itself.
        /// </summary>
        string LicensingContracts.ILicenseInfo.GetLicenceKey()
        {
            return ((commonDataFolder));
        }
        string LicensingContracts.ILicenseInfo.GetProduct()
        {
            return (BuildPrimaryPath());
        }
        string LicensingContracts.ILicenseInfo.GetVersion()
        {
            return (BuildSecondaryPath());
        }
        string LicensingContracts.ILicenseInfo.GetEdition()
        {
            return (BuildTertiaryPath());
        }
        string LicensingContracts.ILicenseInfo.Licences
        {
            get
            {
                return (Licences);
            }

        }

        string LicensingContracts.ILicenseInfo.GetOwner()
        {
            return (GetLegacyPathName());
        }
        string LicensingContracts.ILicenseInfo.GetCompany()
        {
            return (GetLicenceName());
        }
        string LicensingContracts.ILicenseInfo.GetExpiryDate()
        {
            return (BuildTempFolderPath());
        }

        string LicensingContracts.ILicenseInfo.GetSerialNumber()
        {
            return (BuildDataFolderPath());
        }

        string LicensingContracts.ILicenseInfo.GetMachineId()
        {
            return (BuildBinFolderPath());
        }
        string LicensingContracts.ILicenseInfo.GetSupportEmail()
        {
            return (GetFixedSupportName());
        }
        string LicensingContracts.ILicenseInfo.GetActivationCode()
        {
            return (GetFixedCacheName());
        }
        string LicensingContracts.ILicenseInfo.GetRegion()
        {
            return (GetFixedLogName());
        }
        string LicensingContracts.ILicenseInfo.GetLicenceType()
        {
            return (BuildConfigFolderPath());
        }
        string LicensingContracts.ILicenseInfo.GetMaxUsers()
        {
            return (GetFixedSharedName());
        }
        string LicensingContracts.ILicenseInfo.GetFeatureFlags()
        {
            return (BuildSharedFolderPath());
        }
        string LicensingContracts.ILicenseInfo.GetNotes()
        {
            return (GetFixedUpdateName());
        }

        /// <summary>
        /// Application.StartupPath is the folder of the running executable.
        /// </summary>
        string LicensingContracts.ILicenseInfo.GetInstallPath()
        {
            return (Application.StartupPath);
        }
        string LicensingContracts.ILicenseInfo.RlMry714lXF()
        {
            // The program's name: this class now lives in the library, so the executing assembly
            // would name the library instead.
            return (System.Reflection.Assembly.GetEntryAssembly().GetName().Name);
        }
        /// <summary>
        /// Returns the same path as GetSerialNumber.
        /// </summary>
        string LicensingContracts.ILicenseInfo.XEcrywnGfBr()
        {
            return (BuildDataFolderPath());
        }

        // talveNia's engine reads the same paths and names through App.Output.ILicenceInfo,
        // member for member in the order of LicensingContracts.ILicenseInfo.
        private LicensingContracts.ILicenseInfo Paths { get { return this; } }
        /// <summary>
        /// Explicit implementations can only be reached through an interface-typed reference, which
        /// is why each call goes through Paths. The names differ on each side: GetProductName
        /// returns the common data folder, and SetLicenceKey applies the folder grant through
        /// SetOwner.
        /// </summary>
        string App.Output.ILicenceInfo.GetProductName() { return Paths.GetLicenceKey(); }
        string App.Output.ILicenceInfo.GetEdition() { return Paths.GetProduct(); }
        string App.Output.ILicenceInfo.GetVendor() { return Paths.GetVersion(); }
        string App.Output.ILicenceInfo.GetSerialNumber() { return Paths.GetEdition(); }
        string App.Output.ILicenceInfo.Licences { get { return Paths.Licences; } }
        string App.Output.ILicenceInfo.GetIssueDate() { return Paths.GetOwner(); }
        string App.Output.ILicenceInfo.GetExpiryDate() { return Paths.GetCompany(); }
        string App.Output.ILicenceInfo.GetCustomer() { return Paths.GetExpiryDate(); }
        string App.Output.ILicenceInfo.GetSeatCount() { return Paths.GetSerialNumber(); }
        string App.Output.ILicenceInfo.GetFeatures() { return Paths.GetMachineId(); }
        string App.Output.ILicenceInfo.GetChecksum() { return Paths.GetSupportEmail(); }
        string App.Output.ILicenceInfo.GetMachineId() { return Paths.GetActivationCode(); }
        string App.Output.ILicenceInfo.GetProductKey() { return Paths.GetRegion(); }
        string App.Output.ILicenceInfo.GetSupportLevel() { return Paths.GetLicenceType(); }
        string App.Output.ILicenceInfo.GetLicenceType() { return Paths.GetMaxUsers(); }
        string App.Output.ILicenceInfo.GetUpgradeCode() { return Paths.GetFeatureFlags(); }
        string App.Output.ILicenceInfo.GetPartnerId() { return Paths.GetNotes(); }
        void App.Output.ILicenceInfo.SetActivationKey(string key) { Paths.SetLicenceKey(key); }
        void App.Output.ILicenceInfo.SetLicenceKey(string key) { Paths.SetOwner(key); }

        /// <summary>
        /// Paths are joined by plain concatenation with no separator added, so the table suffix
        /// alone decides how it attaches to the folder.
        /// </summary>
        internal string BuildPrimaryPath()
        {
            return commonDataFolder + Localization2.ResourceLookup.GetString(64506);
        }
        internal string Licences
        {
            get
            {
                return commonDataFolder + Localization2.ResourceLookup.GetString(64518);
            }
        }
        internal string BuildSecondaryPath()
        {
            return commonDataFolder + Localization2.ResourceLookup.GetString(64536);
        }
        internal string BuildTertiaryPath()
        {
            return commonDataFolder + Localization2.ResourceLookup.GetString(64582);
        }
        /// <summary>
        /// Names without a folder prefix come straight from the string table.
        /// </summary>
        internal string GetFixedSupportName()
        {
            return (Localization2.ResourceLookup.GetString(38078));
        }
        internal string BuildBinFolderPath()
        {
            return commonDataFolder + Localization2.ResourceLookup.GetString(64626);
        }
        internal string GetFixedCacheName()
        {
            return (Localization2.ResourceLookup.GetString(64660));
        }
        internal string GetFixedUpdateName()
        {
            return (Localization2.ResourceLookup.GetString(64678));
        }
        internal string BuildDataFolderPath()
        {
            return commonDataFolder + Localization2.ResourceLookup.GetString(64692);
        }
        internal string BuildConfigFolderPath()
        {
            return commonDataFolder + Localization2.ResourceLookup.GetString(64728);
        }

        internal string GetFixedLogName()
        {
            return (Localization2.ResourceLookup.GetString(64784));
        }
        internal string GetLegacyPathName()
        {
            return (Localization2.ResourceLookup.GetString(64804));
        }

        internal string GetLicenceName()
        {
            return (Localization2.ResourceLookup.GetString(64826));
        }


        internal string BuildTempFolderPath()
        {
            return commonDataFolder + Localization2.ResourceLookup.GetString(64842);
        }

        /// <summary>
        /// This is the only path built on Program Files rather than the common data folder.
        /// </summary>
        internal string BuildSharedFolderPath()
        {
            return (programFilesFolder + Localization2.ResourceLookup.GetString(64880));
        }
        internal string GetFixedSharedName()
        {
            return (Localization2.ResourceLookup.GetString(64906));
        }
    }
}
