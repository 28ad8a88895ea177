/*
 * Holds fixed failure messages for webservice licensing operations, each a read-only static
 * property returning one literal, so every read yields the same interned string.
 */
namespace ServiceOperations
{
    class ServiceOperations
    {
        static public string NoCode { get { return "No code received from webservice!"; } }
        /// <summary>
        /// GetProd reports product-level parameters and GetLic customer-level ones.
        /// </summary>
        static public string GetProd { get { return "Failed Retrieving product-level licensing parameters!"; } }
        static public string GetLic { get { return "Failed Retrieving customer-level licensing parameters!"; } }
        static public string GetDemoInfo { get { return "Failed to retrieve trial version expiration!"; } }
        static public string NewLic { get { return "No License(s) available!"; } }
        static public string DeacLic { get { return "Failed to deactivate the current license!"; } }
        static public string GetUpdates { get { return "Failed to find any updates!"; } }
        static public string DLUpdate { get { return "Failed to retrieve the requested update!"; } }
        /// <summary>
        /// This text differs from GetLic only in its leading verb, so a logged message alone may
        /// not show which member produced it.
        /// </summary>
        static public string CustLicInfo { get { return "Failed to retrieve customer-level licensing parameters!"; } }
        static public string CustLicReports { get { return "Failed to retrieve customer-level license reports!"; } }
    }
}
