/*
 * Provides licence-overview texts, mostly as pairs of a label and a matching Key property, each
 * resolved by its own integer id through ResourceLookup.GetString, directly or via LookupText with
 * a cast back to string. The static getters need no instance, and the constructor only runs the
 * application bootstrap.
 */
using Localization2;

namespace Licensing2;

internal class LicenceOverview
{
	/// <summary>
	/// Internal rather than private, so other code in the assembly can read or assign it;
	/// IsInstanceMissing and GetInstance only inspect it.
	/// </summary>
	internal static object Instance;

	internal static string ActivationsDetailed
	{
		get
		{
			return (string)LookupText(5224);
		}
	}

	internal static string ActivationsSummary
	{
		get
		{
			return ResourceLookup.GetString(5266);
		}
	}

	internal static string LicenceOverviewAll
	{
		get
		{
			return ResourceLookup.GetString(5306);
		}
	}

	/// <summary>
	/// Key variants use their own resource ids and are not derived from the matching label
	/// property.
	/// </summary>
	internal static string LicenceOverviewAllKey
	{
		get
		{
			return ResourceLookup.GetString(5346);
		}
	}

	internal static string LicenceOverviewAllDetailed
	{
		get
		{
			return (string)LookupText(5392);
		}
	}

	internal static string LicenceOverviewAllDetailedKey
	{
		get
		{
			return (string)LookupText(5448);
		}
	}

	internal static string LicenceOverviewShort
	{
		get
		{
			return (string)LookupText(5510);
		}
	}

	internal static string LicenceOverviewShortKey
	{
		get
		{
			return (string)LookupText(5554);
		}
	}

	internal static string AvailabilityOfNewVersions
	{
		get
		{
			return (string)LookupText(5604);
		}
	}

	internal static string AvailabilityOfNewVersionsKey
	{
		get
		{
			return (string)LookupText(5658);
		}
	}

	internal static string AvailabilityWartung
	{
		get
		{
			return ResourceLookup.GetString(5718);
		}
	}

	internal static string LicenceOverviewRental
	{
		get
		{
			return ResourceLookup.GetString(5760);
		}
	}

	internal static string LicenceOverviewRentalKey
	{
		get
		{
			return (string)LookupText(5806);
		}
	}

	public LicenceOverview()
	{
		Startup.AppBootstrap.Initialize();
	}

	internal static object LookupText(int e)
	{
		return ResourceLookup.GetString(e);
	}

	internal static bool IsInstanceMissing()
	{
		return Instance == null;
	}

	/// <summary>
	/// Casts the stored object: a null slot returns null, and a slot holding another type throws
	/// InvalidCastException.
	/// </summary>
	internal static LicenceOverview GetInstance()
	{
		return (LicenceOverview)Instance;
	}
}
