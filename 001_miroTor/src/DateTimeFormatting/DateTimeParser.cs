using System;
using System.Text;
using System.Globalization;

namespace DateTimeFormatting
{
    /// <summary>
    /// Parses and formats dates, either with a fixed pattern set from the string table, with the
    /// current UI culture, or with the invariant culture.
    /// </summary>
    class DateTimeParser
    {
        /// <summary>
        /// When true, formatting and culture-aware parsing use the current thread's UI culture;
        /// when false, they use the thread's current culture.
        /// </summary>
        internal bool UseUiCulture;

        internal DateTimeParser()
        {
            UseUiCulture = true;
        }

        /// <summary>
        /// Throws on text that does not match the pattern, unlike ParseDateOrMinValue, which builds
        /// the same provider but returns DateTime.MinValue.
        /// </summary>
        internal DateTime ParseDateWithFixedFormat(String text)
        {
            DateTimeFormatInfo provider = null;


            provider = new DateTimeFormatInfo();
            provider.DateSeparator = ResourceStrings.StringTable.GetString(28238);
            provider.TimeSeparator = ResourceStrings.StringTable.GetString(64926);
            provider.ShortDatePattern = ResourceStrings.StringTable.GetString(64932);
            provider.LongTimePattern = ResourceStrings.StringTable.GetString(64956);
            DateTime result = DateTime.Parse(text, provider);

            return result;

        }

        /// <summary>
        /// Reads text in invariant form and writes it in the UI culture; on any parse or format
        /// failure the input comes back unchanged, so a caller cannot tell failure from an already
        /// formatted date.
        /// </summary>
        internal String ReformatDate(String text)
        {
            String result = "";

            try
            {
                DateTime parsed = DateTime.Parse(text, CultureInfo.InvariantCulture);
                CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                result = parsed.ToString(ResourceStrings.StringTable.GetString(504), culture);
            }
            catch
            {
                result = text;
            }

            return result;
        }

        // Other names the reports use for ReformatDate.
        internal String donq9XN7re(String text) { return ReformatDate(text); }
        internal String FormatDate(String text) { return ReformatDate(text); }

        internal String FormatDate(DateTime value)
        {
            String result = "";

            if (UseUiCulture)
            {
                CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                result = value.ToString(ResourceStrings.StringTable.GetString(504), culture);
            }
            else
            {
                result = value.ToString(ResourceStrings.StringTable.GetString(504));
            }

            return result;
        }
        internal String FormatDateForSpecificCulture(DateTime value)
        {
            String result = "";

            // CreateSpecificCulture throws if the string-table entry is not a known culture name.
            CultureInfo culture = CultureInfo.CreateSpecificCulture(ResourceStrings.StringTable.GetString(2580));

            result = value.ToString(ResourceStrings.StringTable.GetString(504), culture);

            return result;
        }



        /// <summary>
        /// Failure, including null text, yields DateTime.MinValue, so callers must treat MinValue
        /// as "not parsed".
        /// </summary>
        internal DateTime ParseDateOrMinValue(String text)
        {
            DateTime parsed = new DateTime();

            DateTimeFormatInfo provider = null;


            provider = new DateTimeFormatInfo();
            provider.DateSeparator = ResourceStrings.StringTable.GetString(28238);
            provider.TimeSeparator = ResourceStrings.StringTable.GetString(64926);
            provider.ShortDatePattern = ResourceStrings.StringTable.GetString(64932);
            provider.LongTimePattern = ResourceStrings.StringTable.GetString(64956);

            // AssumeLocal gives Kind Local to text that carries no zone.
            if (!DateTime.TryParse(text, provider,
                              DateTimeStyles.AssumeLocal,
                              out parsed))
            {
                parsed = DateTime.MinValue;
            }


            return parsed;

        }



        /// <summary>
        /// Both branches fall back to DateTime.MinValue on failure; the else branch parses with the
        /// thread's current culture and the default styles.
        /// </summary>
        internal DateTime ParseDateCultureAware(String text)
        {
            DateTime parsed = DateTime.MinValue;

            if (UseUiCulture)
            {
                CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                if (!DateTime.TryParse(text, culture,
                                  DateTimeStyles.AssumeLocal,
                                  out parsed))
                {
                    parsed = DateTime.MinValue;
                }
            }
            else
            {
                if (!DateTime.TryParse(text,
                                 out parsed))
                {
                    parsed = DateTime.MinValue;
                }
            }

            return parsed;
        }


        /// <summary>
        /// Culture-independent parse, with the same MinValue fallback.
        /// </summary>
        internal DateTime ParseDateInvariant(String text)
        {

            DateTime parsed = DateTime.MinValue;
            if (!DateTime.TryParse(text, CultureInfo.InvariantCulture,
                                  DateTimeStyles.AssumeLocal,
                                  out parsed))
            {
                parsed = DateTime.MinValue;
            }

            return parsed;
        }
    }
}
