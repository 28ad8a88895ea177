/*
 * Supplies report titles by index and open, closed and pending ProductLicense lists.
 */
using Licensing6;
using System.Collections.Generic;

namespace Reports
{
  internal interface IReportProvider
  {
    string GetReportTitle(int index);



    /// <summary>
    /// All three list queries take the same pair of boolean filter flags.
    /// </summary>
    List<ProductLicense> GetOpenItems(bool primaryFilter, bool secondaryFilter);



    List<ProductLicense> GetClosedItems(bool primaryFilter, bool secondaryFilter);



    List<ProductLicense> GetPendingItems(bool primaryFilter, bool secondaryFilter);
  }
}
