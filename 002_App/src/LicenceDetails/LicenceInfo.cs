/*
 * Supplies licence-detail labels as static string properties, each fetched by integer id from
 * ResourceLookup.GetString, either directly or through LookupText, whose object result is cast
 * back to string. Constructing the class runs the application bootstrap.
 */
using Localization2;

namespace LicenceDetails;

internal class LicenceInfo
{
	private static object Instance;

	internal static string Name
	{
		get
		{
			return ResourceLookup.GetString(3370);
		}
	}

	internal static string MaintenanceVersion
	{
		get
		{
			return (string)LookupText(1548);
		}
	}

	internal static string SupportVersion
	{
		get
		{
			return ResourceLookup.GetString(1556);
		}
	}

	internal static string LicenceId
	{
		get
		{
			return ResourceLookup.GetString(5858);
		}
	}

	internal static string Type
	{
		get
		{
			return (string)LookupText(5866);
		}
	}

	internal static string Users
	{
		get
		{
			return (string)LookupText(5878);
		}
	}

	internal static string Date
	{
		get
		{
			return (string)LookupText(5890);
		}
	}

	internal static string Avail
	{
		get
		{
			return ResourceLookup.GetString(5902);
		}
	}

	internal static string Update
	{
		get
		{
			return (string)LookupText(5916);
		}
	}

	/// <summary>
	/// Only construction triggers the bootstrap. The static properties read resources without
	/// calling Initialize.
	/// </summary>
	public LicenceInfo()
	{
		Initialize();
	}

	internal static bool IsInstanceMissing()
	{
		return Instance == null;
	}

	internal static LicenceInfo GetInstance()
	{
		return (LicenceInfo)Instance;
	}

	/// <summary>
	/// Returns the lookup result as object, so property getters cast it back to string; a null
	/// result stays null through that cast.
	/// </summary>
	internal static object LookupText(int e)
	{
		return ResourceLookup.GetString(e);
	}

	internal static void Initialize()
	{
		Startup.AppBootstrap.Initialize();
	}
}
