/*
 * Holds one license record as a plain field bag with getters and setters, plus a few checks and
 * copies between records. Both constructors run the static bootstrap and then Reset, so every
 * instance starts with empty strings, zero counters, DateTime.MinValue dates and its own new
 * fingerprint. The two-argument constructor then sets the serial and edition. The date checks
 * treat DateTime.MinValue as meaning no date has been set.
 */
using System;

namespace Licensing5
{
	internal class LicenseInfo
	{
		internal object m_Name;

		internal int month;

		internal int level;

		internal int rank;

		internal int tier;

		internal int seats;

		internal int quota;

		internal int build;

		internal int licensedUsers;

		internal object dateText;

		internal int dayCount;

		internal int slot;

		internal int bucket;

		internal object token;

		internal int rate;

		internal object comment;

		internal object label;

		internal int limit;

		protected object fingerprint;

		internal DateTime startDate;

		internal DateTime endDate;

		internal DateTime renewalDate;

		internal object serial;

		internal int edition;

		internal LicenseInfo()
		{
			EnsureLoaded();
			Reset();
		}

		internal LicenseInfo(string szCode, int iLic)
		{
			// Serial and edition are assigned after Reset because Reset clears them to an empty
			// string and zero.
			EnsureLoaded();
			Reset();
			serial = szCode;
			edition = iLic;
		}

		/// <summary>
		/// Chained assignments zero several counters at once. The fingerprint is created here, so
		/// each Reset gives the record a new value.
		/// </summary>
		private void Reset()
		{
			m_Name = "";
			month = 0;
			rate = (bucket = (slot = (tier = (rank = (level = 0)))));
			build = (quota = (seats = 0));
			dayCount = 0;
			dateText = "";
			limit = 0;
			licensedUsers = 0;
			serial = "";
			edition = 0;
			token = Localization2.ResourceLookup.RVJCSRliqt(1640);
			renewalDate = (endDate = (startDate = DateTime.MinValue));
			comment = "";
			label = "";
			fingerprint = CreateFingerprint();
		}

		internal string ProdName
		{
			get
			{
				return (string)m_Name;
			}
			set
			{
				m_Name = value;
			}
		}

		internal int GetLevel()
		{
			return level;
		}

		internal int GetEdition()
		{
			return edition;
		}

		internal void SetLevel(int value)
		{
			level = value;
		}

		internal int GetRank()
		{
			return rank;
		}

		internal void SetRank(int value)
		{
			rank = value;
		}

		internal int GetTier()
		{
			return tier;
		}

		internal void SetTier(int value)
		{
			tier = value;
		}

		internal int GetSeats()
		{
			return seats;
		}

		internal void SetSeats(int value)
		{
			seats = value;
		}

		internal int GetQuota()
		{
			return quota;
		}

		internal void SetQuota(int value)
		{
			quota = value;
		}

		internal int GetBuild()
		{
			return build;
		}

		internal void SetBuild(int value)
		{
			build = value;
		}

		internal int LicUsers
		{
			get
			{
				return licensedUsers;
			}
			set
			{
				licensedUsers = value;
			}
		}

		internal string Date
		{
			get
			{
				return (string)dateText;
			}
			set
			{
				dateText = value;
			}
		}

		internal int Days
		{
			get
			{
				return dayCount;
			}
			set
			{
				dayCount = value;
			}
		}

		internal int GetMonth()
		{
			return month;
		}

		internal void SetMonth(int value)
		{
			month = value;
		}

		internal int Rate
		{
			get
			{
				return rate;
			}
			set
			{
				rate = value;
			}
		}

		internal int GetLimit()
		{
			return limit;
		}

		internal void SetLimit(int value)
		{
			limit = value;
		}

		internal DateTime GetStartDate()
		{
			return startDate;
		}

		internal void SetStartDate(DateTime value)
		{
			startDate = value;
		}

		internal DateTime GetEndDate()
		{
			return endDate;
		}

		internal void SetEndDate(DateTime value)
		{
			endDate = value;
		}

		internal string GetComment()
		{
			return (string)comment;
		}

		internal void SetComment(string value)
		{
			comment = value;
		}

		internal string GetLabel()
		{
			return (string)label;
		}

		internal void SetLabel(string value)
		{
			label = value;
		}

		internal string FPS
		{
			get
			{
				return (string)fingerprint;
			}
			set
			{
				fingerprint = value;
			}
		}

		/// <summary>
		/// Any nonzero count counts as having seats, negative values included.
		/// </summary>
		internal bool HasSeats()
		{
			return seats != 0;
		}

		/// <summary>
		/// Level must equal iYear exactly, then rank and tier are packed as rank*100+tier and
		/// compared with iMonth*100+iDay. For example, rank 6 and tier 15 give 615, and a query for
		/// month 6 day 20 gives 620, so the result is false. The packing only orders correctly
		/// while tier and iDay stay below 100.
		/// </summary>
		internal bool MeetsThreshold(int iYear, int iMonth, int iDay)
		{
			if (GetLevel() != iYear)
			{
				return false;
			}
			return 100 * GetRank() + GetTier() >= 100 * iMonth + iDay;
		}

		/// <summary>
		/// Only level, rank and tier are compared; every other field is ignored.
		/// </summary>
		internal bool Matches(LicenseInfo other)
		{
			if (level != other.level)
			{
				return false;
			}
			if (rank != other.rank)
			{
				return false;
			}
			return tier == other.tier;
		}

		/// <summary>
		/// An unset start date on this record accepts anything, while an unset start on the other
		/// rejects it. Otherwise the result is false only when the other period starts on or before
		/// this end and ends after it. For example, this end of March 31 against an other period of
		/// March 1 to April 30 returns false.
		/// </summary>
		internal bool IsValidFor(LicenseInfo other)
		{
			if (DatesEqual(startDate, DateTime.MinValue))
			{
				return true;
			}
			if (DatesEqual(ReadStartDate(other), DateTime.MinValue))
			{
				return false;
			}
			if (DateNotAfter(ReadStartDate(other), endDate) && IsBefore(endDate, ReadEndDate(other)))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Copies a subset of the fields. Serial, edition, seats, quota, build, rate, comment,
		/// label and the date text keep their current values.
		/// </summary>
		internal void CopyFrom(LicenseInfo other)
		{
			licensedUsers = other.licensedUsers;
			m_Name = other.m_Name;
			month = other.month;
			level = other.level;
			rank = other.rank;
			tier = other.tier;
			dayCount = other.dayCount;
			limit = other.limit;
			fingerprint = other.fingerprint;
			startDate = other.startDate;
			endDate = other.endDate;
			// The renewal date becomes the day after the end date only when an end date is set;
			// otherwise it keeps its previous value.
			if (DatesDiffer(endDate, DateTime.MinValue))
			{
				renewalDate = endDate.AddDays(1.0);
			}
		}

		internal static void EnsureLoaded()
		{
			Startup.AppBootstrap.Initialize();
		}

		internal static object CreateFingerprint()
		{
			return RandomSource.ResourceStrings.PrimaryMessage();
		}

		internal static bool DatesEqual(DateTime dt1, DateTime dt2)
		{
			return dt1 == dt2;
		}

		/// <summary>
		/// The argument is cast to LicenseInfo, so any other object type throws
		/// InvalidCastException.
		/// </summary>
		internal static DateTime ReadStartDate(object info)
		{
			return ((LicenseInfo)info).GetStartDate();
		}

		internal static bool DatesDiffer(DateTime dt1, DateTime dt2)
		{
			return dt1 != dt2;
		}

		internal static bool DateNotAfter(DateTime dt1, DateTime dt2)
		{
			return dt1 <= dt2;
		}

		internal static DateTime ReadEndDate(object info)
		{
			return ((LicenseInfo)info).GetEndDate();
		}

		internal static bool IsBefore(DateTime dt1, DateTime dt2)
		{
			return dt1 < dt2;
		}
	}
}
