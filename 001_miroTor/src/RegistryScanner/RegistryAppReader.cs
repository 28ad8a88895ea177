using System.Collections.Generic;
using Microsoft.Win32;
using Licensing6;

namespace RegistryScanner
{
    /// <summary>
    /// Reads the names of installed products from the registry: each product has a key named by
    /// its id under the product key path, whose Product value holds its name.
    /// </summary>
    internal class RegistryAppReader : Reports.IReportProvider
    {
        private RegistryProbes.RegistryChecker registry;

        internal RegistryAppReader(Notifications.INotificationSink notices)
        {
            registry = new RegistryProbes.RegistryChecker(notices);
        }

        /// <summary>
        /// Returns null when the product has no key or no name.
        /// </summary>
        public string GetReportTitle(int index)
        {
            return registry.ReadRegistryString(RegistryView.Default, registry.ProductKeyPath() + "\\" + index, LicensingCore.LicenseSettings.Product);
        }

        public List<ProductLicense> GetOpenItems(bool primaryFilter, bool secondaryFilter)
        {
            return new List<ProductLicense>();
        }

        public List<ProductLicense> GetClosedItems(bool primaryFilter, bool secondaryFilter)
        {
            return new List<ProductLicense>();
        }

        public List<ProductLicense> GetPendingItems(bool primaryFilter, bool secondaryFilter)
        {
            return new List<ProductLicense>();
        }
    }
}
