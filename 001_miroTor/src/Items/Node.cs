using System.Collections.Generic;

namespace Items
{
    /// <summary>
    /// A licence group: its name, state, the product ids it lists (Indices), the products merged
    /// into it (Licenses) and the licence kind and active status derived from them.
    /// </summary>
    internal class Node
    {
        internal enum ItemCategory { Unmerged, Merged }
        internal enum ItemKind { NotLicensedAtAll, FullyLicensed, FullyNotLicensed, Available, Upgrade, Licensed }
        internal enum ItemStatus { None, Active, Inactive, Mixed, Checked, Locked }

        internal string m_Name;
        internal int State;
        internal string Label;
        internal string Tag;
        internal List<int> Indices = new List<int>();
        internal List<Licensing2.LicenseInfo> Licenses = new List<Licensing2.LicenseInfo>();
        internal ItemCategory Category;
        internal ItemKind Kind;
        internal ItemStatus Status;

        internal Node(string name)
        {
            m_Name = name;
        }

        /// <summary>
        /// Expands a collapsed group (State 0) or collapses an expanded one (State 1).
        /// </summary>
        internal void Toggle()
        {
            State = State == 0 ? 1 : 0;
        }

        /// <summary>
        /// Takes every product of the group off the installation list.
        /// </summary>
        internal void ClearFlags()
        {
            foreach (Licensing2.LicenseInfo product in Licenses)
            {
                product.StateFlags &= ~0x08000000u;
            }
        }
    }
}
