/*
 * Converts between date text and DateTime values, either with a fixed day-first pattern, the
 * invariant culture or the thread's UI culture. The parsing methods differ in how they fail: two
 * throw, and the others return DateTime.MinValue or the input text unchanged. The formatting
 * methods all use the yyyy/MM/dd HH:mm layout, with separators taken from the chosen culture.
 */
using System;
using System.Globalization;

namespace DateTimeParsing
{
    class DateTextConverter
    {
        /// <summary>
        /// Chooses the culture path in ParseWithCurrentCulture and FormatDate: true uses
        /// CurrentUICulture, false uses the thread's CurrentCulture defaults.
        /// </summary>
        internal bool IsReady = true;

        internal DateTextConverter()
        {
            IsReady = true;
        }

        #region String->Date
        /// <summary>
        /// Uses DateTime.Parse, so malformed text throws FormatException and null throws
        /// ArgumentNullException, unlike TryParseWithSeparators.
        /// </summary>
        internal DateTime ParseWithSlashFormat(String source)
        {
            DateTime dtValor;

            DateTimeFormatInfo dtfi = new DateTimeFormatInfo();
            // Day comes first, so "03/04/2020" reads as day 3 of month 4.
            dtfi.ShortDatePattern = "dd/MM/yyyy";
            dtfi.DateSeparator = "/";
            dtfi.LongTimePattern = "HH:mm:ss";
            dtfi.TimeSeparator = ":";

            dtValor = DateTime.Parse(source, dtfi);
            return dtValor;
        }

        internal string FormatWithCurrentCulture(String source)
        {
            string retorno;

            try
            {
                // Any failure, including null input, falls to the catch and returns the source
                // unchanged.
                DateTime dtValor = DateTime.Parse(source, CultureInfo.InvariantCulture);
                CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                retorno = dtValor.ToString("yyyy/MM/dd HH:mm", culture);
            }
            catch
            {
                retorno = source;
            }

            return retorno;
        }

        internal DateTime ParseWithCurrentCulture(String source)
        {
            DateTime dtValor;
            DateTime retorno;
            CultureInfo culture;

            if (IsReady)
            {
                culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                // AssumeLocal marks text without an offset or zone as local time; on failure the
                // result is MinValue.
                if (!DateTime.TryParse(source, culture, System.Globalization.DateTimeStyles.AssumeLocal, out dtValor))
                    dtValor = DateTime.MinValue;
            }
            else
            {
                // This overload uses CurrentCulture, which can differ from the CurrentUICulture
                // used above.
                if (!DateTime.TryParse(source, out dtValor))
                    dtValor = DateTime.MinValue;
            }

            retorno = dtValor;
            return retorno;
        }

        internal DateTime ParseInvariant(String source)
        {
            DateTime dtValor;
            DateTime retorno;

            if (!DateTime.TryParse(source, CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal, out dtValor))
                dtValor = DateTime.MinValue;

            retorno = dtValor;
            return retorno;
        }

        internal DateTime TryParseWithSeparators(string source)
        {
            DateTime dtValor;

            DateTimeFormatInfo dtfi = new DateTimeFormatInfo();
            dtfi.ShortDatePattern = "dd/MM/yyyy";
            dtfi.DateSeparator = "/";
            dtfi.LongTimePattern = "HH:mm:ss";
            dtfi.TimeSeparator = ":";

            if (!DateTime.TryParse(source, dtfi, System.Globalization.DateTimeStyles.AssumeLocal, out dtValor))
                dtValor = DateTime.MinValue;

            return dtValor;
        }
        #endregion

        #region Date->String
        internal string FormatDate(DateTime source)
        {
            String retorno;
            CultureInfo culture;

            if (IsReady)
            {
                culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                // In this pattern '/' and ':' become the culture's own separators, so a culture
                // with '.' as date separator gives "2020.04.03 14:30".
                retorno = source.ToString("yyyy/MM/dd HH:mm", culture);
            }
            else
            {
                retorno = source.ToString("yyyy/MM/dd HH:mm");
            }

            return (retorno);
        }

        internal string FormatWithNamedCulture(DateTime source)
        {
            String retorno;
            CultureInfo culture;

            // The returned resource string is used as a culture name; if it is not a valid name,
            // CreateSpecificCulture throws.
            culture = CultureInfo.CreateSpecificCulture(Helpers2.ResourceStrings.O4XpMVEqj3(3014));
            retorno = source.ToString("yyyy/MM/dd HH:mm", culture);

            return (retorno);
        }
        #endregion
    }
}
