/*
 * Holds one styled entry: a name, a path, a hint, foreground and background colours as ARGB
 * integers, and level, start, length and rank numbers. Each constructor first resets every field
 * to a default of empty text, zeros and white on black, then assigns only the values it is given.
 * GetQualifiedName builds display text from either the start and length or the dotted path.
 */
using System;
using Licensing3;

namespace ReminderBaseNamespace
{
    internal class StyledEntry
    {
        internal StyledEntry(string name, string path)
        {
            m_Name = "";
            Path = "";
            Hint = "";
            ForeColor = DefaultForeColor().ToArgb();
            BackColor = DefaultBackColor().ToArgb();
            Level = 0;
            Start = 0;
            Length = 0;
            Rank = 0;
            m_Name = name;
            Path = path;
        }

        /// <summary>
        /// Path stays empty here, so GetQualifiedName relies on start and length; if either is
        /// zero, the empty path splits into no parts and the result is the empty string.
        /// </summary>
        internal StyledEntry(string name, int level, int start, int length, int rank)
        {
            m_Name = "";
            Path = "";
            Hint = "";
            ForeColor = System.Drawing.Color.White.ToArgb();
            BackColor = DefaultBackColor().ToArgb();
            Level = 0;
            Start = 0;
            Length = 0;
            Rank = 0;
            m_Name = name;
            Level = level;
            Start = start;
            Length = length;
            Rank = rank;
        }

        internal StyledEntry(string name, string path, string hint, int foreColor, int backColor)
        {
            m_Name = "";
            Path = "";
            Hint = "";
            ForeColor = DefaultForeColor().ToArgb();
            BackColor = System.Drawing.Color.Black.ToArgb();
            Level = 0;
            Start = 0;
            Length = 0;
            Rank = 0;
            m_Name = name;
            ForeColor = foreColor;
            Hint = hint;
            BackColor = backColor;
            Path = path;
        }

        /// <summary>
        /// Both Start and Length must be non-zero to take the duration branch; Start 5 with Length
        /// 0 falls through to the path.
        /// </summary>
        internal virtual string GetQualifiedName()
        {
            string result = (string)Path;
            if (Start != 0 && Length != 0)
            {
                result = LicenseDocumentBuilder.FormatDuration(Start, Length);
            }
            else
            {
                // Empty pieces are dropped, so "a..b" still yields two parts and is formatted as a
                // range, while "a.b.c" or a path with no dot is returned unchanged.
                string[] parts = ((string)Path).Split(new char[]
                {
                    '.'
                }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 2)
                {
                    result = LicenseDocumentBuilder.FormatRange(parts[0], parts[1]);
                }
            }
            return result;
        }

        internal static System.Drawing.Color DefaultForeColor()
        {
            return System.Drawing.Color.White;
        }

        internal static System.Drawing.Color DefaultBackColor()
        {
            return System.Drawing.Color.Black;
        }

        internal object m_Name;

        internal object Path;

        internal object Hint;

        internal int ForeColor;

        internal int BackColor;

        internal int Level;

        internal int Start;

        internal int Length;

        internal int Rank;
    }
}
