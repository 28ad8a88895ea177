namespace miroTor
{
    internal enum RestoreState { NORMAL }
}

namespace ServiceComposition
{
    /// <summary>
    /// Creates the shared status services once and hands out the same instances through its
    /// getters.
    /// </summary>
    internal class ServiceContainer
    {
        private AccountServices.WmiAccountState btncontractualinfo;
        private LicenseMonitoring.LicenseStateMonitor btncontractenddate;
        private Licensing3.LicenseManager2 btnservicerenewal;
        private InetAccess.InetAccessChecker btnservicenotexpire;
        private ServiceStatus.ServiceStatusChecker btnupdateinfo;
        internal AccountServices.WmiAccountState GetCoreService()
        {
            return btncontractualinfo;
        }

        internal LicenseMonitoring.LicenseStateMonitor GetStatusIndicator()
        {
            return btncontractenddate;
        }

        internal Licensing3.LicenseManager2 GetNetworkService()
        {
            return btnservicerenewal;
        }

        internal InetAccess.InetAccessChecker GetInetAccessChecker()
        {
            return btnservicenotexpire;
        }

        internal ServiceStatus.ServiceStatusChecker GetCacheStore()
        {
            return btnupdateinfo;
        }

        // Other names the views use for the getters above.
        internal LicenseMonitoring.LicenseStateMonitor GetLicenseService() { return GetStatusIndicator(); }
        internal LicenseMonitoring.LicenseStateMonitor GetNetworkClient() { return GetStatusIndicator(); }
        internal Licensing3.LicenseManager2 GetLicenseManager() { return GetNetworkService(); }
        internal Licensing3.LicenseManager2 GetActivity() { return GetNetworkService(); }
        internal Licensing3.LicenseManager2 getConfigManager() { return GetNetworkService(); }

        /// <summary>
        /// Nothing in this program restores licences, so the status stays NORMAL.
        /// </summary>
        internal class RestoreStatus
        {
            internal miroTor.RestoreState State = miroTor.RestoreState.NORMAL;
        }
        private RestoreStatus restoreStatus = new RestoreStatus();
        internal RestoreStatus GetRestoreStatus() { return restoreStatus; }

        /// <summary>
        /// All services are built eagerly here, so every getter returns a non-null instance for the
        /// container's lifetime.
        /// </summary>
        public ServiceContainer()
        {
            btncontractualinfo = new AccountServices.WmiAccountState();
            btncontractenddate = new LicenseMonitoring.LicenseStateMonitor();


            btnservicerenewal = new Licensing3.LicenseManager2();
            btnservicenotexpire = new InetAccess.InetAccessChecker();

            btnupdateinfo = new ServiceStatus.ServiceStatusChecker();
        }
    }
}
