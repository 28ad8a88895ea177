using Localization2;

namespace App.Activation
{
	internal class ActivationProvider
	{
		/// <summary>
		/// Both keys are read fresh from ResourceLookup on each access.
		/// </summary>
		internal static string ActivationKey
		{
			get
			{
				return ResourceLookup.RVJCSRliqt(8252);
			}
		}

		internal static string ActivationFallbackKey
		{
			get
			{
				return ResourceLookup.RVJCSRliqt(8262);
			}
		}

		public ActivationProvider()
		{
			Startup.AppBootstrap.Initialize();
		}
	}
}
