/*
 * Holds one licence entry: product name, kind, a year/month/day triple, tier, series and sequence
 * numbers, user count and a start/end validity period. Both constructors run ResetFields first, so
 * every field starts from the same defaults before any caller sets it. The comparison helpers pack
 * month and day as 100 * month + day so that a date in one year can be compared as a single
 * number. The period helpers read DateTime.MinValue as "no period". CopyFrom copies part of
 * another entry and derives GraceEnd from the copied end date.
 */
using System;
using ResourceStrings;
using Labels2;

namespace Licensing6
{
    /// <summary>
    /// Base type of CandidateItem and ProductNode, which read these fields directly instead of
    /// going through the accessors below.
    /// </summary>
    internal class ProductLicense
    {
        internal string m_Name;
        internal int Kind;
        internal int Year;
        internal int Month;
        internal int Day;
        internal int Tier;
        internal int Series;
        internal int Sequence;
        internal int UserCount;
        internal string DateText;
        internal int DayCount;
        internal int Rank;
        internal int Reserved;
        internal string Label;
        internal int RatioValue;
        internal string Note;
        internal string Reference;
        internal int Priority;

        /// <summary>
        /// Protected so the derived matching code can compare it with ProductNode.FPS; ResetFields
        /// gives it the LabelText.GetTitle() value rather than leaving it null.
        /// </summary>
        protected string Signature;

        /// <summary>
        /// A value of DateTime.MinValue means no period is set; OverlapsPeriod and
        /// ProductNode.Covers branch on that value.
        /// </summary>
        internal DateTime StartDate;
        internal DateTime EndDate;
        /// <summary>
        /// Set only by CopyFrom, as EndDate plus one day, and by the ProductNode licence
        /// constructor; ResetFields leaves it at MinValue.
        /// </summary>
        internal DateTime GraceEnd;
        internal string Code;
        internal int Version;

        internal ProductLicense()
        {
            ResetFields();
        }

        /// <summary>
        /// ResetFields runs first, so the code and version given here are not overwritten by its
        /// defaults.
        /// </summary>
        internal ProductLicense(string code, int version)
        {
            ResetFields();
            Code = code;
            Version = version;
        }

        /// <summary>
        /// Gives every declared field its default, so a new entry has empty strings, zero numbers
        /// and MinValue dates in place of nulls.
        /// </summary>
        private void ResetFields()
        {
            m_Name = "";
            Kind = 0;
            this.Year =
            this.Month =
                Day =
                Reserved=
                    this.Rank =
                        this.RatioValue =
                            Rank = 0;
            this.Tier =                this.Series =                    this.Sequence = 0;
            DayCount = 0;
            DateText = "";
            Priority = 0;
            UserCount = 0;
            Code = "";
            Version = 0;

            // The label default comes from the resource string table and not from a literal.
            Label = StringTable.Cjvtf0fWIq(21834);

            this.GraceEnd = 
                this.EndDate =
                    StartDate = DateTime.MinValue;
            Note = "";
            Reference = "";
            // Fresh entries all get the same signature, so two entries whose signature was never
            // set still pass the signature test in CandidateItem's matching.
            Signature = LabelText.GetTitle();
        }

        internal string ProdName
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        internal int GetYear()
        {
            return Year;
        }

        internal void SetYear(int year)
        {
            Year = year;
        }

        internal int GetMonth()
        {
            return this.Month;
        }

        internal void SetMonth(int month)
        {
            this.Month = month;
        }

        internal int GetDay()
        {
            return Day;
        }

        internal void SetDay(int day)
        {
            Day = day;
        }

        internal int GetTier()
        {
            return this.Tier;
        }

        internal void SetTier(int tier)
        {
            this.Tier = tier;
        }

        internal int GetSeries()
        {
            return this.Series;
        }

        internal void SetSeries(int series)
        {
            this.Series = series;
        }

        internal int GetSequence()
        {
            return this.Sequence;
        }

        internal void SetSequence(int sequence)
        {
            this.Sequence = sequence;
        }

        internal int LicUsers
        {
            get
            {
                return UserCount;
            }
            set
            {
                UserCount = value;
            }
        }

        internal string Date
        {
            get
            {
                return DateText;
            }
            set
            {
                DateText = value;
            }
        }

        internal int Days
        {
            get
            {
                return DayCount;
            }
            set
            {
                DayCount = value;
            }
        }

        internal int GetKind()
        {
            return Kind;
        }

        internal void SetKind(int kind)
        {
            Kind = kind;
        }

        internal int Ratio
        {
            get
            {
                return RatioValue;
            }
            set
            {
                RatioValue = value;
            }
        }

        internal int GetPriority()
        {
            return Priority;
        }

        internal void SetPriority(int priority)
        {
            Priority = priority;
        }

        internal DateTime GetStartDate()
        {
            return StartDate;
        }

        internal void SetStartDate(DateTime date)
        {
            StartDate = date;
        }

        internal DateTime GetEndDate()
        {
            return EndDate;
        }

        internal void SetEndDate(DateTime date)
        {
            this.EndDate = date;
        }

        internal string GetNote()
        {
            return Note;
        }

        internal void SetNote(string note)
        {
            Note = note;
        }

        internal string GetReference()
        {
            return Reference;
        }

        internal void SetReference(string reference)
        {
            Reference = reference;
        }

        internal string FPS
        {
            get
            {
                return Signature;
            }
            set
            {
                Signature = value;
            }
        }

        internal bool HasTier()
        {
            return Tier != 0;
        }

        /// <summary>
        /// Requires the same year, then compares the packed dates: a stored 3/15 gives 315 and a
        /// query of 3/10 gives 310, so the result is true because 315 &gt;= 310. Packing assumes
        /// the day is below 100.
        /// </summary>
        internal bool IsActiveOn(int year, int month, int day)
        {
            return GetYear() == year && (100 * GetMonth() + GetDay() >= 100 * month + day);
        }

        /// <summary>
        /// Compares only the date triple; kind, signature and period are ignored.
        /// </summary>
        internal bool IsSameSlot(ProductLicense other)
        {
            return Year == other.Year && Month == other.Month && Day == other.Day;
        }

        /// <summary>
        /// Case by case: if this entry has no start date the result is true whatever the other
        /// holds; if only the other lacks a start date the result is false. When both are set, the
        /// result is false when the other starts on or before this end and this end is before the
        /// other's end. For example, this end of June 30 against an other period of June 1 to
        /// December 31 gives false.
        /// </summary>
        internal bool OverlapsPeriod(ProductLicense other)
        {
            bool result = true;

            if (StartDate == DateTime.MinValue && other.GetStartDate() == DateTime.MinValue)
                return result;

            if (StartDate == DateTime.MinValue && other.GetStartDate() != DateTime.MinValue)
                return result;

            if (StartDate != DateTime.MinValue && other.GetStartDate() == DateTime.MinValue)
                result = false;
            else if (other.GetStartDate() <= EndDate && EndDate < other.GetEndDate())
                result = false;

            return result;
        }

        /// <summary>
        /// Copies a subset of the fields. Tier, series, sequence, ratio, date text, note,
        /// reference, code, version, label, rank and reserved keep their current values.
        /// </summary>
        internal void CopyFrom(ProductLicense other)
        {
            UserCount = other.UserCount;
            m_Name = other.m_Name;
            Kind = other.Kind;
            Year = other.Year;
            Month = other.Month;
            Day = other.Day;
            DayCount = other.DayCount;
            Priority = other.Priority;
            Signature = other.Signature;
            StartDate = other.StartDate;
            EndDate = other.EndDate;

            // An end of March 10 gives a GraceEnd of March 11 at the same time of day; with no end
            // date, GraceEnd keeps its previous value.
            if (EndDate != DateTime.MinValue)
                GraceEnd = EndDate.AddDays(1.0);
        }
    }
}
