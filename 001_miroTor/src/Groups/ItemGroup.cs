using System.Collections.Generic;

namespace Groups
{
    /// <summary>
    /// A setup release, or the list of single products: its name, its position in the file and
    /// its products in Matches, the release-type product first.
    /// </summary>
    internal class ItemGroup
    {
        internal enum vuleYyTOI0nyH9JElBH { SetupRelease, SetupVwOrProductList }

        internal vuleYyTOI0nyH9JElBH Mode;
        internal int SelectedIndex;
        internal string m_Name;
        internal List<Licensing2.LicenseInfo> Matches = new List<Licensing2.LicenseInfo>();

        internal void Add(Licensing2.LicenseInfo item)
        {
            item.Group = this;
            Matches.Add(item);
        }

        internal void Insert(int index, Licensing2.LicenseInfo item)
        {
            item.Group = this;
            Matches.Insert(index, item);
        }

        /// <summary>
        /// True when at least one product of the release is marked for installation.
        /// </summary>
        internal bool HasActive()
        {
            return Matches.Exists(delegate(Licensing2.LicenseInfo product) { return product.IsActive(); });
        }
    }
}
