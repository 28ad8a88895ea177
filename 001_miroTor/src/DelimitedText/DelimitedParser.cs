/*
 * Splits text into parts at each separator that is followed by a space. A separator followed by
 * any other character stays inside the current part, together with that character. Split fixes the
 * separator to a semicolon and hands off to SplitBy, which appends the parts to the caller's list.
 */
namespace DelimitedText
{
    internal class DelimitedParser
    {
        internal DelimitedParser()
        {
        }

        internal static void Split(string text, ref System.Collections.Generic.List<string> parts)
        {
            DelimitedText.DelimitedParser.SplitBy(text, ref parts, ';');
        }

        internal static void SplitBy(string text, ref System.Collections.Generic.List<string> parts, char separator)
        {
            System.CharEnumerator charEnumerator = text.GetEnumerator();
            // Starts a fresh part, so empty text adds one empty entry, and any entries already in
            // the list stay.
            parts.Add("");
            char space = ' ';
            bool escape = false;
            while (charEnumerator.MoveNext())
            {
                // Example: "a; b;c" yields "a" and "b;c". A separator that is the last character
                // is dropped, because nothing follows it.
                if (escape)
                {
                    escape = false;
                    if (charEnumerator.Current == space)
                    {
                        parts.Add("");
                    }
                    else
                    {
                        parts[parts.Count - 1] += separator.ToString();
                        parts[parts.Count - 1] += charEnumerator.Current.ToString();
                    }
                }
                else if (charEnumerator.Current == separator)
                {
                    escape = true;
                }
                else
                {
                    parts[parts.Count - 1] += charEnumerator.Current.ToString();
                }
            }
        }
    }
}
