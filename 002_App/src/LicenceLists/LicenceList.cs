/*
 * Gathers licence attribute identifiers from AttributeNames behind static getters that return them
 * typed as object, plus an Instance slot and a bootstrap hook. Although the class derives from
 * List<string>, none of its own members add or read list items.
 */
using System.Collections.Generic;
using LicenceData.Attributes;

namespace LicenceLists;

internal class LicenceList : List<string>
{
	private static object Instance;

	internal static void Initialize()
	{
		Startup.AppBootstrap.Initialize();
	}

	internal static object GetName()
	{
		return AttributeNames.Name;
	}

	internal static object GetUsers()
	{
		return AttributeNames.Users;
	}

	internal static object GetDays()
	{
		return AttributeNames.Days;
	}

	internal static object GetDate()
	{
		return AttributeNames.Date;
	}

	internal static object GetFp()
	{
		return AttributeNames.FP;
	}

	internal static object GetFps()
	{
		return AttributeNames.FPS;
	}

	/// <summary>
	/// Unlike the plain member reads above, this and the other forwarders written as calls invoke
	/// an AttributeNames method, so that method runs again on every call.
	/// </summary>
	internal static object GetSubscriptionDays()
	{
		return AttributeNames.GetSubscriptionDays();
	}

	internal static object GetSubscriptionDate()
	{
		return AttributeNames.GetSubscriptionDate();
	}

	internal static object GetLn()
	{
		return AttributeNames.LN;
	}

	internal static object GetRt()
	{
		return AttributeNames.RT;
	}

	internal static object GetOfferLimit()
	{
		return AttributeNames.GetOfferLimit();
	}

	internal static object GetActivationLimit()
	{
		return AttributeNames.GetActivationLimit();
	}

	internal static object GetLicenceLimit()
	{
		return AttributeNames.GetLicenceLimit();
	}

	internal static object GetCommitment()
	{
		return AttributeNames.GetCommitment();
	}

	internal static object GetRentalPeriod()
	{
		return AttributeNames.GetRentalPeriod();
	}

	/// <summary>
	/// True while the static Instance slot holds null; GetInstance below casts that slot without
	/// checking it.
	/// </summary>
	internal static bool IsInstanceMissing()
	{
		return Instance == null;
	}

	internal static LicenceList GetInstance()
	{
		return (LicenceList)Instance;
	}
}
