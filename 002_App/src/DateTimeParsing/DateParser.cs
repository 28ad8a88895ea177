/*
 * Converts between strings and DateTime values using format settings fetched by integer key
 * through GetLocalizedString, whose results callers cast to string. The TryParse-based methods
 * return DateTime.MinValue on failure instead of throwing, while ParseWithCustomFormat lets
 * DateTime.Parse throw. FallbackEnabled, set true by the constructor, makes FormatDate and
 * ParseDateWithFallback use the current UI culture rather than the thread's current culture.
 */
using System;
using System.Globalization;
using System.Threading;

namespace DateTimeParsing
{
    internal class DateParser
    {
        /// <summary>
        /// Public mutable field, so callers can clear it after construction to change the culture
        /// FormatDate and ParseDateWithFallback use.
        /// </summary>
        internal bool FallbackEnabled;

        internal DateParser()
        {
            // Runs before FallbackEnabled is set; if it throws, construction fails.
            Startup.AppBootstrap.Initialize();
            FallbackEnabled = true;
        }

        internal DateTime ParseWithCustomFormat(string e)
        {
            // A new DateTimeFormatInfo starts from invariant settings, so only the separators and
            // the two patterns set below differ from invariant parsing.
            DateTimeFormatInfo format = new DateTimeFormatInfo();
            format.DateSeparator = (string)GetLocalizedString(27012);
            format.TimeSeparator = (string)GetLocalizedString(30396);
            format.ShortDatePattern = (string)GetLocalizedString(9036);
            format.LongTimePattern = (string)GetLocalizedString(30402);
            // Throws FormatException on unparseable input and ArgumentNullException on null.
            return DateTime.Parse(e, format);
        }

        internal string NormalizeDateString(string e)
        {
            string result = "";
            try
            {
                DateTime date = DateTime.Parse(e, CultureInfo.InvariantCulture);
                CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
                result = date.ToString((string)GetLocalizedString(364), culture);
            }
            catch
            {
                // Any failure, including null input, returns the input unchanged, so null in gives
                // null out.
                result = e;
            }

            return result;
        }

        internal string FormatDate(DateTime e)
        {
            string result = "";
            if (FallbackEnabled)
            {
                CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
                result = e.ToString((string)GetLocalizedString(364), culture);
            }
            else
            {
                result = e.ToString((string)GetLocalizedString(364));
            }

            return result;
        }

        internal string FormatDateForCulture(DateTime e)
        {
            string result = "";
            // CreateSpecificCulture throws on an unrecognised culture name, and nothing here
            // catches it.
            CultureInfo culture = CultureInfo.CreateSpecificCulture((string)GetLocalizedString(3038));
            result = e.ToString((string)GetLocalizedString(364), culture);
            return result;
        }

        internal DateTime ParseDateWithSeparator(string e)
        {
            DateTimeFormatInfo format = new DateTimeFormatInfo();
            format.DateSeparator = (string)GetLocalizedString(27012);
            format.TimeSeparator = (string)GetLocalizedString(30396);
            format.ShortDatePattern = (string)GetLocalizedString(9036);
            format.LongTimePattern = (string)GetLocalizedString(30402);

            DateTime result;
            // AssumeLocal gives the result Local kind when the text has no offset; a failed parse
            // returns MinValue, which callers cannot tell apart from a real MinValue input.
            if (!DateTime.TryParse(e, format, DateTimeStyles.AssumeLocal, out result))
            {
                result = DateTime.MinValue;
            }

            return result;
        }

        internal DateTime ParseDateWithFallback(string e)
        {
            DateTime result = DateTime.MinValue;
            if (FallbackEnabled)
            {
                CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
                if (!DateTime.TryParse(e, culture, DateTimeStyles.AssumeLocal, out result))
                {
                    result = DateTime.MinValue;
                }
            }
            else
            {
                // Without a provider, parsing uses the thread's CurrentCulture, which can differ
                // from the UI culture above.
                if (!DateTime.TryParse(e, out result))
                {
                    result = DateTime.MinValue;
                }
            }

            return result;
        }

        internal DateTime ParseDateInvariant(string e)
        {
            DateTime result = DateTime.MinValue;
            if (!DateTime.TryParse(e, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out result))
            {
                result = DateTime.MinValue;
            }

            return result;
        }

        internal static object GetLocalizedString(int e) =>
            Localization2.ResourceLookup.GetString(e);
    }
}
