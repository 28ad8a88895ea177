using Localization2;

namespace App.PlatformInfo
{
	internal class PlatformInfo2
	{
		/// <summary>
		/// These ids are the same ones PlatformProbe2 uses, so the two classes give identical
		/// labels.
		/// </summary>
		internal static string x86
		{
			get
			{
				return (string)ResourceLookup.RVJCSRliqt(8272);
			}
		}

		internal static string x64
		{
			get
			{
				return (string)ResourceLookup.RVJCSRliqt(8282);
			}
		}

		/// <summary>
		/// These are methods, not properties, but they are read the same way.
		/// </summary>
		internal static string ReadX86Path()
		{
			return (string)ResourceLookup.RVJCSRliqt(8292);
		}

		internal static string ReadX64Path()
		{
			return (string)ResourceLookup.RVJCSRliqt(8308);
		}

		public PlatformInfo2()
		{
			Startup.AppBootstrap.Initialize();
		}
	}
}
