using System.Collections.Generic;
using Catalog;
using Licensing5;
using Logging;

namespace PathMapping
{
    /// <summary>
    /// The product catalogue the licence documents name products from: product names come from
    /// the well-known product table. Stand-in: which products are installed on the machine is
    /// read from a source that no file holds (miroTor's RegistryAppReader lists none either), so
    /// none are listed.
    /// </summary>
    internal class PathMapper : ICatalog
    {
        private ILogger logger;
        private Localization3.StringMap products;

        internal PathMapper(ILogger logger)
        {
            this.logger = logger;
            products = new Localization3.StringMap();
        }

        public string GetItemName(int index)
        {
            string name;
            return products.Mappings.TryGetValue(index.ToString(), out name) ? name : "";
        }

        public List<LicenseInfo> GetItems(bool first, bool second) => new List<LicenseInfo>();

        public List<LicenseInfo> GetFilteredItems(bool first, bool second) => new List<LicenseInfo>();

        public List<LicenseInfo> GetSortedItems(bool first, bool second) => new List<LicenseInfo>();
    }
}
