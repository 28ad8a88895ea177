/*
 * Holds the settings of one product license as loose fields: key, name, counters, seat and quota
 * numbers, and expiry and last-check dates. The constructor runs a host bootstrap step, blanks
 * every field through Initialize, and only then stores the key and interval. IsWithinLimit and
 * MatchesCounters compare the counters, and IsExpired weighs this instance's dates against another
 * instance's. CopyFrom carries a subset of fields across. A static Current slot is read back
 * through IsCurrentNull and GetCurrent, and small static helpers wrap date comparisons and the
 * loading of the token and checksum.
 */
using System;
using System.Windows.Forms;
using System.Security.Principal;
using System.Security.Permissions;


#pragma warning disable 1591

namespace App.Licensing2
{
    /// <summary>
    /// параметры настройки программного комплекса
    /// </summary>
    internal class ProductLicense
    {
        /// <summary>
        /// Several fields are typed object but are read back through string casts in the accessors
        /// below, so assigning a non-string here makes those getters throw InvalidCastException.
        /// </summary>
        internal object m_Name;
        internal object LicenseKey;
        internal object DateText;
        internal int DaysCount;
        internal int Batch;
        internal int Pending;
        internal object Token;
        internal int TierCode;
        internal object Owner;
        internal object Signature;
        internal int Misses;
        internal int Revision;
        protected object Checksum;
        internal DateTime ExpiryDate;
        internal DateTime LastCheck;
        internal int Level;
        internal int Hits;
        internal int Seed;
        internal int Offset;
        internal int Flags;
        /// <summary>
        /// Initialize sets this back to DateTime.MinValue, which IsExpired treats as the "no date"
        /// marker along with the other dates.
        /// </summary>
        internal DateTime InstallDate = DateTime.MinValue;
        internal int Seats;
        internal int Quota;
        internal int Interval;
        /// <summary>
        /// Read through IsCurrentNull and GetCurrent. GetCurrent casts, so it returns null while
        /// this is unset and throws if this holds anything other than a ProductLicense.
        /// </summary>
        static internal object Current = null;

        /// <summary>
        /// Key and interval are assigned after Initialize because Initialize sets both back to
        /// empty and zero; swapping the order would lose the arguments.
        /// </summary>
        internal ProductLicense(string key, int interval)
        {
            HostRuntime.Bootstrapper.HcB1fiWzt5Scf();
            Initialize();
            LicenseKey = key;
            Interval = interval;
        }

        /// <summary>
        /// Zeroes every counter, empties the string fields and sets all dates to MinValue, then
        /// fills Token from LoadToken and Checksum from ReadChecksum, so those are the only two
        /// fields a fresh instance carries beyond blanks.
        /// </summary>
        private void Initialize()
        {
            m_Name = "";
            Quota = 0;
            TierCode = Pending = Batch = Misses = Hits = Level = 0;
            Seed = Offset = Flags = 0;
            DaysCount = 0;
            DateText = "";
            Revision = 0;
            Seats = 0;
            LicenseKey = "";
            Interval = 0;
            Token = LoadToken(1628);
            InstallDate = LastCheck = ExpiryDate = DateTime.MinValue;
            Owner = "";
            Signature = "";
            Checksum = ReadChecksum();
        }

        internal string ProdName
        {
            get { return (string)m_Name; }
            set { m_Name = value; }
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetLevel()
        {
            return Level;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetLevel(int value) { Level = value; }
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetHits() { return Hits; }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetHits(int value) { Hits = value; }
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetMisses() { return Misses; }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetMisses(int value) { Misses = value; }
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetFlags() { return Flags; }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetFlags(int value) { Flags = value; }
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetOffset() { return Offset; }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetOffset(int value) { Offset = value; }
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetSeed() { return Seed; }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetSeed(int value) { Seed = value; }
        internal int LicUsers
        {
            get
            {
                return Seats;
            }
            set
            {
                Seats = value;
            }
        }
        internal string Date
        {
            get { return (string)DateText; }
            set { DateText = value; }
        }
        internal int Days
        {
            get
            {
                return DaysCount;
            }
            set { DaysCount = value; }
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetQuota() { return Quota; }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetQuota(int value) { Quota = value; }
        internal int Tier
        {
            get
            {
                return TierCode;
            }
            set { TierCode = value; }
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetRevision() { return Revision; }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetRevision(int value) { Revision = value; }
        [System.Runtime.CompilerServices.SpecialName]
        internal DateTime GetExpiryDate() { return ExpiryDate; }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetExpiryDate(DateTime value) { ExpiryDate = value; }
        [System.Runtime.CompilerServices.SpecialName]
        internal DateTime GetLastCheck() { return LastCheck; }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetLastCheck(DateTime value) { LastCheck = value; }
        [System.Runtime.CompilerServices.SpecialName]
        internal string GetOwner() { return (string)Owner; }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetOwner(string value) { Owner = value; }
        [System.Runtime.CompilerServices.SpecialName]
        internal string GetSignature() { return (string)Signature; }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetSignature(string value) { Signature = value; }
        /// <summary>
        /// Gives internal callers read and write access to the protected Checksum field, which
        /// Initialize fills from ReadChecksum and CopyFrom overwrites.
        /// </summary>
        internal string FPS
        {
            get { return (string)Checksum; }
            set { Checksum = value; }
        }
        /// <summary>
        /// Any nonzero Flags value counts, regardless of which bits are set.
        /// </summary>
        internal bool IsActive() { return Flags != 0; }
        /// <summary>
        /// Level must match exactly; hits and misses are then folded into one number as 100 * hits
        /// + misses and compared. Example: stored Hits 2 and Misses 5 give 205, and arguments 2 and
        /// 3 give 203, so the result is true. The fold orders pairs by hits first only while misses
        /// stay below 100.
        /// </summary>
        internal bool IsWithinLimit(int level, int hits, int misses)
        {
            if (GetLevel() != level)
            {
                return false;
            }
            return 100 * GetHits() + GetMisses() >= 100 * hits + misses;
        }
        /// <summary>
        /// True only when Level, Hits and Misses are all equal; other must not be null.
        /// </summary>
        internal bool MatchesCounters(ProductLicense other)
        {
            if (Level != other.Level)
            {
                return false;
            }
            if (Hits != other.Hits)
            {
                return false;
            }
            return Misses == other.Misses;
        }
        /// <summary>
        /// If this ExpiryDate is MinValue, the result is true whatever other holds. If only other's
        /// ExpiryDate is MinValue, the result is false. With both dates set, the result is false
        /// only when other's ExpiryDate is on or before this LastCheck and this LastCheck is
        /// earlier than other's LastCheck; every other case returns true. A null other throws.
        /// </summary>
        internal bool IsExpired(ProductLicense other)
        {
            if (AreDatesEqual(ExpiryDate, DateTime.MinValue) && AreDatesEqual(GetExpiryOf(other), DateTime.MinValue))
            {
                return true;
            }
            if (AreDatesEqual(ExpiryDate, DateTime.MinValue) && AreDatesDifferent(GetExpiryOf(other), DateTime.MinValue))
            {
                return true;
            }
            if (AreDatesDifferent(ExpiryDate, DateTime.MinValue) && AreDatesEqual(other.GetExpiryDate(), DateTime.MinValue))
            {
                return false;
            }
            if (IsDateNotAfter(GetExpiryOf(other), LastCheck) && LastCheck < GetLastCheckOf(other))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Copies eleven fields: seats, name, quota, the three counters, days, revision, checksum,
        /// expiry and last check. Key, owner, signature, date text, token, tier, flags, seed,
        /// offset, install date and interval keep their current values.
        /// </summary>
        internal void CopyFrom(ProductLicense e)
        {
            Seats = e.Seats;
            m_Name = e.m_Name;
            Quota = e.Quota;
            Level = e.Level;
            Hits = e.Hits;
            Misses = e.Misses;
            DaysCount = e.DaysCount;
            Revision = e.Revision;
            Checksum = e.Checksum;
            ExpiryDate = e.ExpiryDate;
            LastCheck = e.LastCheck;
        }

        /// <summary>
        /// Only repeats the bootstrap call the constructor makes.
        /// </summary>
        internal static void ResetEnvironment()
        {
            HostRuntime.Bootstrapper.HcB1fiWzt5Scf();
        }
        internal static bool IsCurrentNull()
        {
            return Current == null;
        }

        internal static ProductLicense GetCurrent()
        {
            return (ProductLicense)Current;
        }

        internal static object LoadToken(int index)
        {
            return TokenStore.ResourceStrings.llb1oBoAR7(index);
        }

        internal static object ReadChecksum()
        {
            return ValueSource.IdtRrbbdT7gdb7Wv4RX.wpyoJsnY6O();
        }

        /// <summary>
        /// DateTime equality compares ticks only, so two values that differ just in Kind count as
        /// equal.
        /// </summary>
        internal static bool AreDatesEqual(DateTime value1, DateTime value2)
        {
            return value1 == value2;
        }

        /// <summary>
        /// Takes object and casts, so an argument that is not a ProductLicense throws
        /// InvalidCastException and null throws NullReferenceException; GetLastCheckOf behaves the
        /// same way.
        /// </summary>
        internal static DateTime GetExpiryOf(object value)
        {
            return ((ProductLicense)value).GetExpiryDate();
        }

        internal static bool AreDatesDifferent(DateTime value1, DateTime value2)
        {
            return value1 != value2;
        }

        internal static bool IsDateNotAfter(DateTime value1, DateTime value2)
        {
            return value1 <= value2;
        }

        internal static DateTime GetLastCheckOf(object value)
        {
            return ((ProductLicense)value).GetLastCheck();
        }
    }

}
