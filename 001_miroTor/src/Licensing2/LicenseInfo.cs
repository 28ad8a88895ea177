namespace Licensing2
{
    /// <summary>
    /// A product of a setup release as the licence group file lists it: id, major and sub
    /// version in Year, Month and Day, its release type (ProductName), licence text (Notes),
    /// edition and position. Bit 27 of StateFlags marks it for installation.
    /// </summary>
    internal class LicenseInfo : ProductTree.ProductNode
    {
        internal string ProductName;
        internal string Notes;
        internal string Edition;
        internal int Priority2;
        internal Groups.ItemGroup Group;

        internal bool IsActive()
        {
            return (StateFlags & 0x08000000) != 0;
        }

        internal void ToggleActive()
        {
            StateFlags ^= 0x08000000;
        }

        /// <summary>
        /// Release type names; each value is the member's own name.
        /// </summary>
        internal static class LicenseTypes
        {
            internal static string Freeware = nameof(Freeware);
            internal static string GetTrialName() { return nameof(GetTrialName); }
            internal static string Cyni7TapmI() { return nameof(Cyni7TapmI); }
            internal static string GetDefault() { return nameof(GetDefault); }
        }

        /// <summary>
        /// Edition names; each value is the member's own name.
        /// </summary>
        internal static class ProductInfo
        {
            internal static string GetEditionName() { return nameof(GetEditionName); }
            internal static string GetVendor() { return nameof(GetVendor); }
            internal static string GetSuffix() { return nameof(GetSuffix); }
        }
    }
}
