using Localization2;

namespace App.PlatformProbe
{
	internal class PlatformProbe2
	{
		internal static string x86
		{
			get
			{
				// This goes through ReadProbeResource, while x64 calls ResourceLookup directly.
				// Both reach the same lookup.
				return (string)ReadProbeResource(8272);
			}
		}

		internal static string x64
		{
			get
			{
				return ResourceLookup.RVJCSRliqt(8282);
			}
		}

		public PlatformProbe2()
		{
			Startup.AppBootstrap.Initialize();
		}

		internal static object ReadProbeResource(int e)
		{
			return ResourceLookup.RVJCSRliqt(e);
		}
	}
}
