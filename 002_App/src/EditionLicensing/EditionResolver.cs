/*
 * Maps integer edition codes 0 through 9 to display text loaded by numeric id from a string
 * resource, and maps such text back to a code. The codes come from literal-returning properties
 * (Single 1, Second 2, Net 3, Freeware 5, Multiple 9) and ReadCode methods for the rest. Each text
 * is fetched through LoadString or straight from ResourceStrings on every call, and this class
 * keeps no copy of it. BuildLabelForEdition and MatchEditionName share the same ten text readers,
 * while BuildLabelForPair chooses between two id tables by variant.
 */
using System;

namespace EditionLicensing
{
    internal class EditionResolver
    {
        /// <summary>
        /// Read by IsInstanceNull and GetInstance but written by no code in this class, so it stays
        /// null until something assigns it; GetInstance throws InvalidCastException if it holds any
        /// other type.
        /// </summary>
        internal static object CachedInstance;

        /// <summary>
        /// Code 0 is both an edition code and the result MatchEditionName gives for unrecognised
        /// text, so a 0 result alone cannot tell the two apart.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal static int ReadCodeZero()
        {
            return 0;
        }

        /// <summary>
        /// The codes are getters returning literals, so they cannot be reassigned, and together
        /// with the ReadCode methods they cover 0 to 9 with no gaps.
        /// </summary>
        internal static int Single
        {
            get
            {
                return 1;
            }
        }

        internal static int Second
        {
            get
            {
                return 2;
            }
        }

        internal static int Net
        {
            get
            {
                return 3;
            }
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        internal static int ReadCodeFour()
        {
            return 4;
        }

        internal static int Freeware
        {
            get
            {
                return 5;
            }
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        internal static int ReadCodeSix()
        {
            return 6;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        internal static int ReadCodeSeven()
        {
            return 7;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        internal static int ReadCodeEight()
        {
            return 8;
        }

        internal static int Multiple
        {
            get
            {
                return 9;
            }
        }

        /// <summary>
        /// Each text reader fetches one resource string by a fixed id; the cast assumes that id
        /// yields a string and throws InvalidCastException otherwise.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal static string ReadFirstText()
        {
            return (string)LoadString(7942);
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        internal static string ReadSecondText()
        {
            return (string)LoadString(7972);
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        internal static string ReadThirdText()
        {
            return (string)LoadString(1054);
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        internal static string ReadFourthText()
        {
            return (string)LoadString(7988);
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        internal static string ReadFifthText()
        {
            return (string)LoadString(8014);
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        internal static string ReadSixthText()
        {
            return (string)LoadString(8042);
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        internal static string ReadSeventhText()
        {
            return (string)LoadString(8062);
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        internal static string ReadEighthText()
        {
            return (string)LoadString(8090);
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        internal static string ReadNinthText()
        {
            // Goes to ResourceStrings directly rather than through LoadString, which only forwards
            // the id, so the lookup is the same.
            return TDvq93GPTurebwtdFj6.ResourceStrings.QoWFCKUsRQ(8122);
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        internal static string ReadTenthText()
        {
            return (string)LoadString(8154);
        }

        /// <summary>
        /// Picks one of two id tables: variant 1 uses the first, and any other value (0, 2, -1)
        /// uses the second. Unknown codes give "" in both. Example: BuildLabelForPair(3, 0) loads
        /// id 1054, the same text as ReadThirdText, while BuildLabelForPair(3, 1) loads 8222.
        /// </summary>
        internal static string BuildLabelForPair(int edition, int variant)
        {
            if (variant == 1)
            {
                // The first match wins, but since the codes are distinct the order only affects
                // how many checks run; code 2 is tested last.
                if (edition == ReadCodeZero())
                    return (string)LoadString(8174);
                if (edition == GetSingle())
                    return (string)LoadString(8196);
                if (edition == Net)
                    return (string)LoadString(8222);
                if (edition == ReadCodeFour())
                    return (string)LoadString(8242);
                // Freeware loads id 8042 in both tables, the id ReadSixthText also uses, so its
                // label does not depend on variant.
                if (edition == GetFreeware())
                    return (string)LoadString(8042);
                if (edition == GetCodeSix())
                    return (string)LoadString(8254);
                if (edition == GetCodeSeven())
                    return (string)LoadString(8282);
                // Multiple likewise loads id 8154 in both tables.
                if (edition == Multiple)
                    return TDvq93GPTurebwtdFj6.ResourceStrings.QoWFCKUsRQ(8154);
                if (edition == GetCodeEight())
                    return (string)LoadString(8310);
                if (edition == GetSecond())
                    return (string)LoadString(8354);
                return "";
            }

            // In this table codes 1, 2, 3, 4, 5 and 9 load the same ids as BuildLabelForEdition
            // and codes 6, 7 and 8 load different ones. Code 0 gets its own text (8384), where
            // BuildLabelForEdition returns "".
            if (edition == ReadCodeZero())
                return (string)LoadString(8384);
            if (edition == GetSingle())
                return (string)LoadString(7942);
            if (edition == GetNet())
                return (string)LoadString(1054);
            if (edition == GetCodeFour())
                return TDvq93GPTurebwtdFj6.ResourceStrings.QoWFCKUsRQ(8014);
            if (edition == GetFreeware())
                return (string)LoadString(8042);
            if (edition == GetCodeSix())
                return (string)LoadString(8402);
            if (edition == ReadCodeSeven())
                return (string)LoadString(8430);
            if (edition == Multiple)
                return (string)LoadString(8154);
            if (edition == ReadCodeEight())
                return TDvq93GPTurebwtdFj6.ResourceStrings.QoWFCKUsRQ(8462);
            if (edition == GetSecond())
                return (string)LoadString(7972);
            return "";
        }

        /// <summary>
        /// Returns the text for codes 1 to 9, and "" for code 0 or any code outside the range. Code
        /// 4 maps to the fifth text (id 8014), not the fourth.
        /// </summary>
        internal static string BuildLabelForEdition(int edition)
        {
            if (edition == Single)
                return (string)GetFirstTextValue();
            if (edition == GetSecond())
                return (string)GetSecondTextValue();
            if (edition == GetNet())
                return (string)GetThirdTextValue();
            if (edition == ReadCodeFour())
                return (string)GetFifthTextValue();
            if (edition == GetFreeware())
                return ReadSixthText();
            if (edition == ReadCodeSix())
                return (string)GetSeventhTextValue();
            if (edition == ReadCodeSeven())
                return (string)GetEighthTextValue();
            if (edition == GetCodeEight())
                return (string)GetNinthTextValue();
            if (edition == GetMultiple())
                return (string)GetTenthTextValue();
            return "";
        }

        /// <summary>
        /// Compares name with each text in turn using string.Equals, which is ordinal and
        /// case-sensitive, and returns the code of the first match, or 0 when none match. name must
        /// be a string: null throws NullReferenceException and any other type throws
        /// InvalidCastException. Both the fourth and fifth texts resolve to code 4. If two loaded
        /// texts were equal, the earlier check would win.
        /// </summary>
        internal static int MatchEditionName(object name)
        {
            if (TextEquals(name, GetFirstTextValue()))
                return Single;
            if (TextEquals(name, GetSecondTextValue()))
                return GetSecond();
            if (TextEquals(name, GetThirdTextValue()))
                return GetNet();
            if (TextEquals(name, GetFourthTextValue()))
                return GetCodeFour();
            if (TextEquals(name, GetFifthTextValue()))
                return GetCodeFour();
            // Compares inline instead of through TextEquals, which gives the same ordinal result
            // and the same exceptions.
            if (((string)name).Equals(ReadSixthText()))
                return GetFreeware();
            if (((string)name).Equals((string)GetSeventhTextValue()))
                return GetCodeSix();
            if (TextEquals(name, GetEighthTextValue()))
                return GetCodeSeven();
            if (TextEquals(name, GetNinthTextValue()))
                return GetCodeEight();
            if (TextEquals(name, GetTenthTextValue()))
                return Multiple;
            return GetCodeZero();
        }

        /// <summary>
        /// Each construction calls Startup.AppBootstrap.Initialize before returning; the static
        /// lookups never create an instance, so they do not run it.
        /// </summary>
        public EditionResolver()
        {
            Startup.AppBootstrap.Initialize();
        }

        /// <summary>
        /// Lets callers test the slot before GetInstance, which simply returns null while it is
        /// unset.
        /// </summary>
        internal static bool IsInstanceNull()
        {
            return CachedInstance == null;
        }

        internal static EditionResolver GetInstance()
        {
            return (EditionResolver)CachedInstance;
        }

        /// <summary>
        /// Shared path for most text lookups; it returns object, so every caller casts the result
        /// to string.
        /// </summary>
        internal static object LoadString(int id)
        {
            return TDvq93GPTurebwtdFj6.ResourceStrings.QoWFCKUsRQ(id);
        }

        /// <summary>
        /// These wrappers return the same values as the members they forward to and re-evaluate on
        /// every call, with no stored state.
        /// </summary>
        internal static int GetSingle()
        {
            return Single;
        }

        internal static int GetFreeware()
        {
            return Freeware;
        }

        internal static int GetCodeSix()
        {
            return ReadCodeSix();
        }

        internal static int GetCodeSeven()
        {
            return ReadCodeSeven();
        }

        internal static int GetCodeEight()
        {
            return ReadCodeEight();
        }

        internal static int GetSecond()
        {
            return Second;
        }

        internal static int GetNet()
        {
            return Net;
        }

        internal static int GetCodeFour()
        {
            return ReadCodeFour();
        }

        /// <summary>
        /// These wrappers return object, so their results pass straight into TextEquals; callers
        /// that need a string cast back.
        /// </summary>
        internal static object GetFirstTextValue() => ReadFirstText();
        internal static object GetSecondTextValue() => ReadSecondText();
        internal static object GetThirdTextValue() => ReadThirdText();
        internal static object GetFifthTextValue() => ReadFifthText();
        internal static object GetSeventhTextValue() => ReadSeventhText();
        internal static object GetEighthTextValue() => ReadEighthText();
        internal static object GetNinthTextValue() => ReadNinthText();

        internal static int GetMultiple()
        {
            return Multiple;
        }

        internal static object GetTenthTextValue() => ReadTenthText();

        /// <summary>
        /// Casts both arguments: a null value throws NullReferenceException, a null other returns
        /// false, and a non-string argument throws InvalidCastException.
        /// </summary>
        internal static bool TextEquals(object value, object other)
        {
            return ((string)value).Equals((string)other);
        }

        /// <summary>
        /// The fourth text is read only by MatchEditionName, where it resolves to code 4 along with
        /// the fifth text.
        /// </summary>
        internal static object GetFourthTextValue() => ReadFourthText();
        /// <summary>
        /// Supplies code 0, the fallback MatchEditionName returns when no text matches.
        /// </summary>
        internal static int GetCodeZero() => ReadCodeZero();
    }
}
