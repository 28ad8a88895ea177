using Localization2;

namespace App.Licensing2
{
	internal class LicenseProvider
	{
		/// <summary>
		/// Each key is fetched from ResourceLookup by numeric id on every read, and nothing is
		/// cached here.
		/// </summary>
		internal static string NoCode
		{
			get
			{
				return (string)ResourceLookup.RVJCSRliqt(8040);
			}
		}

		internal static string GetProd
		{
			get
			{
				return ResourceLookup.RVJCSRliqt(8056);
			}
		}

		internal static string GetLic
		{
			get
			{
				return (string)ResourceLookup.RVJCSRliqt(8074);
			}
		}

		internal static string GetDemoInfo
		{
			get
			{
				return (string)ResourceLookup.RVJCSRliqt(8090);
			}
		}

		internal static string NewLic
		{
			get
			{
				return ResourceLookup.RVJCSRliqt(8116);
			}
		}

		internal static string DeacLic
		{
			get
			{
				return (string)ResourceLookup.RVJCSRliqt(8132);
			}
		}

		internal static string GetUpdates
		{
			get
			{
				return (string)ResourceLookup.RVJCSRliqt(8150);
			}
		}

		internal static string DLUpdate
		{
			get
			{
				return (string)ResourceLookup.RVJCSRliqt(8174);
			}
		}

		internal static string CustLicInfo
		{
			get
			{
				return (string)ResourceLookup.RVJCSRliqt(8194);
			}
		}

		internal static string CustLicReports
		{
			get
			{
				return ResourceLookup.RVJCSRliqt(8220);
			}
		}

		/// <summary>
		/// Every provider calls Bootstrapper.Initialize before it is used as an instance.
		/// </summary>
		public LicenseProvider()
		{
			Startup.AppBootstrap.Initialize();
		}

		/// <summary>
		/// This passes any id straight to ResourceLookup and returns the raw object without a cast.
		/// </summary>
		internal static object ReadResource(int e)
		{
			return ResourceLookup.RVJCSRliqt(e);
		}
	}
}
