using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

using ResourceStrings;


namespace SecurityAccess
{
    class UsersAccessGranter : LicensingContracts.ILicenseInfo
    {
        private static string commonDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);



        private static string programFilesFolder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        void LicensingContracts.ILicenseInfo.SetLicenceKey(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    FileSecurity fileSecurity = File.GetAccessControl(filePath);
                    fileSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.FullControl, AccessControlType.Allow));
                    File.SetAccessControl(filePath, fileSecurity);
                }
            }
            catch
            {
            }

        }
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

        string LicensingContracts.ILicenseInfo.GetInstallPath()
        {
            return (Application.StartupPath);
        }
        string LicensingContracts.ILicenseInfo.RlMry714lXF()
        {
            return (System.Reflection.Assembly.GetExecutingAssembly().GetName().Name);
        }
        string LicensingContracts.ILicenseInfo.XEcrywnGfBr()
        {
            return (BuildDataFolderPath());
        }

        internal string BuildPrimaryPath()
        {
            return commonDataFolder + StringTable.GetString(64506);
        }
        internal string Licences
        {
            get
            {
                return commonDataFolder + StringTable.GetString(64518);
            }
        }
        internal string BuildSecondaryPath()
        {
            return commonDataFolder + StringTable.GetString(64536);
        }
        internal string BuildTertiaryPath()
        {
            return commonDataFolder + StringTable.GetString(64582);
        }
        internal string GetFixedSupportName()
        {
            return (StringTable.GetString(38078));
        }
        internal string BuildBinFolderPath()
        {
            return commonDataFolder + StringTable.GetString(64626);
        }
        internal string GetFixedCacheName()
        {
            return (StringTable.GetString(64660));
        }
        internal string GetFixedUpdateName()
        {
            return (StringTable.GetString(64678));
        }
        internal string BuildDataFolderPath()
        {
            return commonDataFolder + StringTable.GetString(64692);
        }
        internal string BuildConfigFolderPath()
        {
            return commonDataFolder + StringTable.GetString(64728);
        }

        internal string GetFixedLogName()
        {
            return (StringTable.GetString(64784));
        }
        internal string GetLegacyPathName()
        {
            return (StringTable.GetString(64804));
        }

        internal string GetLicenceName()
        {
            return (StringTable.GetString(64826));
        }


        internal string BuildTempFolderPath()
        {
            return commonDataFolder + StringTable.GetString(64842);
        }

        internal string BuildSharedFolderPath()
        {
            return (programFilesFolder + StringTable.GetString(64880));
        }
        internal string GetFixedSharedName()
        {
            return (StringTable.GetString(64906));
        }
    }
}
