using System.IO;

namespace miroTor.Tests
{
    /// <summary>The engine's paths, with the licence folder in a fresh temporary folder.</summary>
    sealed class TempLicenceInfo : App.Output.ILicenceInfo
    {
        readonly string folder;
        internal TempLicenceInfo(string folder) { this.folder = folder; }
        /// <summary>
        /// Each call creates a newly named folder under the system temporary path and returns its
        /// full path, so tests don't share files.
        /// </summary>
        internal static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        public string Licences => folder;
        public string GetProductName() => "";
        public string GetEdition() => "";
        public string GetVendor() => "";
        public string GetSerialNumber() => "";
        public string GetIssueDate() => "*.xml";
        public string GetExpiryDate() => "";
        public string GetCustomer() => "";
        public string GetSeatCount() => "";
        /// <summary>
        /// Both files sit inside the given folder, so test output stays there.
        /// </summary>
        public string GetFeatures() => Path.Combine(folder, "licences.xml");
        public string GetChecksum() => Path.Combine(folder, "report.txt");
        public string GetMachineId() => "";
        public string GetProductKey() => "*.lic";
        public string GetSupportLevel() => "";
        public string GetLicenceType() => "";
        public string GetUpgradeCode() => "";
        public string GetPartnerId() => "";
        /// <summary>
        /// Keys are discarded, so nothing set here is read back.
        /// </summary>
        public void SetActivationKey(string key) { }
        public void SetLicenceKey(string key) { }
    }
}
