/*
 * Returns display text in one of two languages for a fixed set of numbered messages. Each
 * LocalizedTextN accessor asks GetCultureFlag which language applies, then passes that flag and
 * its own constant N to GetText. GetCultureFlag uses Localization.LanguageResolver.LanguageName
 * when it is set. Otherwise it looks at the first two characters of the current thread's UI
 * culture name. In both cases it compares against the same value,
 * ResourceStrings.StringTable.Cjvtf0fWIq(2580). GetText picks one of two switch tables and returns
 * what Cjvtf0fWIq gives for the matching key, or an empty string, and since nothing is cached,
 * each call reads the language setting again.
 */
namespace Localization2 {
    using System;
    using System.Threading;

    /// <summary>
    /// Holds no state of its own. Every member is static, and the language is decided again on
    /// every call, so a change to LanguageName or to the thread's CurrentUICulture affects the very
    /// next accessor call. Message numbers run from 0 to 97, and there is no accessor for 29, 39,
    /// 53 or 83. To add a message, add an accessor and a case in both branches of GetText. A branch
    /// without the case returns an empty string for that language.
    /// </summary>
    internal class LocalizedStrings {

        /// <summary>
        /// Every accessor below follows this pattern: look up the language flag, then fetch text
        /// number 0 for that flag. The flag is computed inside each call and not stored. While
        /// LanguageName is null, two calls on threads with different UI cultures can therefore
        /// return text in different languages.
        /// </summary>
        internal static string LocalizedText0() {
            return GetText(GetCultureFlag(), 0);
        }

        internal static string LocalizedText1() {
            return GetText(GetCultureFlag(), 1);
        }

        internal static string LocalizedText2() {
            return GetText(GetCultureFlag(), 2);
        }

        internal static string LocalizedText3() {
            return GetText(GetCultureFlag(), 3);
        }

        internal static string LocalizedText4() {
            return GetText(GetCultureFlag(), 4);
        }

        internal static string LocalizedText5() {
            return GetText(GetCultureFlag(), 5);
        }

        internal static string LocalizedText6() {
            return GetText(GetCultureFlag(), 6);
        }

        internal static string LocalizedText7() {
            return GetText(GetCultureFlag(), 7);
        }

        internal static string LocalizedText8() {
            return GetText(GetCultureFlag(), 8);
        }

        internal static string LocalizedText9() {
            return GetText(GetCultureFlag(), 9);
        }

        /// <summary>
        /// Like every accessor, this one passes a literal number to GetText. Changing the literal
        /// points the accessor at a different message in both language tables at once.
        /// </summary>
        internal static string LocalizedText10() {
            return GetText(GetCultureFlag(), 10);
        }

        internal static string LocalizedText11() {
            return GetText(GetCultureFlag(), 11);
        }

        internal static string LocalizedText12() {
            return GetText(GetCultureFlag(), 12);
        }

        internal static string LocalizedText13() {
            return GetText(GetCultureFlag(), 13);
        }

        internal static string LocalizedText14() {
            return GetText(GetCultureFlag(), 14);
        }

        internal static string LocalizedText15() {
            return GetText(GetCultureFlag(), 15);
        }

        internal static string LocalizedText16() {
            return GetText(GetCultureFlag(), 16);
        }

        internal static string LocalizedText17() {
            return GetText(GetCultureFlag(), 17);
        }

        internal static string LocalizedText18() {
            return GetText(GetCultureFlag(), 18);
        }

        internal static string LocalizedText19() {
            return GetText(GetCultureFlag(), 19);
        }

        internal static string LocalizedText20() {
            return GetText(GetCultureFlag(), 20);
        }

        internal static string LocalizedText21() {
            return GetText(GetCultureFlag(), 21);
        }

        internal static string LocalizedText22() {
            return GetText(GetCultureFlag(), 22);
        }

        internal static string LocalizedText23() {
            return GetText(GetCultureFlag(), 23);
        }

        internal static string LocalizedText24() {
            return GetText(GetCultureFlag(), 24);
        }

        internal static string LocalizedText25() {
            return GetText(GetCultureFlag(), 25);
        }

        internal static string LocalizedText26() {
            return GetText(GetCultureFlag(), 26);
        }

        internal static string LocalizedText27() {
            return GetText(GetCultureFlag(), 27);
        }

        internal static string LocalizedText28() {
            return GetText(GetCultureFlag(), 28);
        }

        /// <summary>
        /// Number 29 is skipped. There is no LocalizedText29, and neither branch of GetText has a
        /// case 29, so GetText(flag, 29) would match nothing in either inner switch and return the
        /// empty string.
        /// </summary>
        internal static string LocalizedText30() {
            return GetText(GetCultureFlag(), 30);
        }

        internal static string LocalizedText31() {
            return GetText(GetCultureFlag(), 31);
        }

        internal static string LocalizedText32() {
            return GetText(GetCultureFlag(), 32);
        }

        internal static string LocalizedText33() {
            return GetText(GetCultureFlag(), 33);
        }

        internal static string LocalizedText34() {
            return GetText(GetCultureFlag(), 34);
        }

        internal static string LocalizedText35() {
            return GetText(GetCultureFlag(), 35);
        }

        internal static string LocalizedText36() {
            return GetText(GetCultureFlag(), 36);
        }

        /// <summary>
        /// Both language branches map number 37 to the same key, 9712. This accessor returns
        /// identical text whatever GetCultureFlag reports, and editing that one key changes the
        /// text for both languages.
        /// </summary>
        internal static string LocalizedText37() {
            return GetText(GetCultureFlag(), 37);
        }

        internal static string LocalizedText38() {
            return GetText(GetCultureFlag(), 38);
        }

        /// <summary>
        /// Number 39 has no accessor and no case in GetText, the same kind of gap as 29, 53 and 83.
        /// </summary>
        internal static string LocalizedText40() {
            return GetText(GetCultureFlag(), 40);
        }

        internal static string LocalizedText41() {
            return GetText(GetCultureFlag(), 41);
        }

        internal static string LocalizedText42() {
            return GetText(GetCultureFlag(), 42);
        }

        internal static string LocalizedText43() {
            return GetText(GetCultureFlag(), 43);
        }

        internal static string LocalizedText44() {
            return GetText(GetCultureFlag(), 44);
        }

        internal static string LocalizedText45() {
            return GetText(GetCultureFlag(), 45);
        }

        internal static string LocalizedText46() {
            return GetText(GetCultureFlag(), 46);
        }

        internal static string LocalizedText47() {
            return GetText(GetCultureFlag(), 47);
        }

        internal static string LocalizedText48() {
            return GetText(GetCultureFlag(), 48);
        }

        internal static string LocalizedText49() {
            return GetText(GetCultureFlag(), 49);
        }

        internal static string LocalizedText50() {
            return GetText(GetCultureFlag(), 50);
        }

        internal static string LocalizedText51() {
            return GetText(GetCultureFlag(), 51);
        }

        internal static string LocalizedText52() {
            return GetText(GetCultureFlag(), 52);
        }

        /// <summary>
        /// Number 53 is another gap: LocalizedText52 is followed directly by LocalizedText54, and
        /// GetText has no case 53 in either table.
        /// </summary>
        internal static string LocalizedText54() {
            return GetText(GetCultureFlag(), 54);
        }

        internal static string LocalizedText55() {
            return GetText(GetCultureFlag(), 55);
        }

        internal static string LocalizedText56() {
            return GetText(GetCultureFlag(), 56);
        }

        internal static string LocalizedText57() {
            return GetText(GetCultureFlag(), 57);
        }

        internal static string LocalizedText58() {
            return GetText(GetCultureFlag(), 58);
        }

        internal static string LocalizedText59() {
            return GetText(GetCultureFlag(), 59);
        }

        internal static string LocalizedText60() {
            return GetText(GetCultureFlag(), 60);
        }

        /// <summary>
        /// Like 37, number 61 uses the same key, 11842, in both branches, so its text does not
        /// depend on the language flag.
        /// </summary>
        internal static string LocalizedText61() {
            return GetText(GetCultureFlag(), 61);
        }

        internal static string LocalizedText62() {
            return GetText(GetCultureFlag(), 62);
        }

        internal static string LocalizedText63() {
            return GetText(GetCultureFlag(), 63);
        }

        internal static string LocalizedText64() {
            return GetText(GetCultureFlag(), 64);
        }

        internal static string LocalizedText65() {
            return GetText(GetCultureFlag(), 65);
        }

        internal static string LocalizedText66() {
            return GetText(GetCultureFlag(), 66);
        }

        internal static string LocalizedText67() {
            return GetText(GetCultureFlag(), 67);
        }

        internal static string LocalizedText68() {
            return GetText(GetCultureFlag(), 68);
        }

        internal static string LocalizedText69() {
            return GetText(GetCultureFlag(), 69);
        }

        internal static string LocalizedText70() {
            return GetText(GetCultureFlag(), 70);
        }

        internal static string LocalizedText71() {
            return GetText(GetCultureFlag(), 71);
        }

        internal static string LocalizedText72() {
            return GetText(GetCultureFlag(), 72);
        }

        internal static string LocalizedText73() {
            return GetText(GetCultureFlag(), 73);
        }

        internal static string LocalizedText74() {
            return GetText(GetCultureFlag(), 74);
        }

        internal static string LocalizedText75() {
            return GetText(GetCultureFlag(), 75);
        }

        internal static string LocalizedText76() {
            return GetText(GetCultureFlag(), 76);
        }

        internal static string LocalizedText77() {
            return GetText(GetCultureFlag(), 77);
        }

        internal static string LocalizedText78() {
            return GetText(GetCultureFlag(), 78);
        }

        internal static string LocalizedText79() {
            return GetText(GetCultureFlag(), 79);
        }

        internal static string LocalizedText80() {
            return GetText(GetCultureFlag(), 80);
        }

        internal static string LocalizedText81() {
            return GetText(GetCultureFlag(), 81);
        }

        internal static string LocalizedText82() {
            return GetText(GetCultureFlag(), 82);
        }

        /// <summary>
        /// Number 83 is the last gap in the sequence. Neither an accessor nor a GetText case exists
        /// for it.
        /// </summary>
        internal static string LocalizedText84() {
            return GetText(GetCultureFlag(), 84);
        }

        internal static string LocalizedText85() {
            return GetText(GetCultureFlag(), 85);
        }

        internal static string LocalizedText86() {
            return GetText(GetCultureFlag(), 86);
        }

        internal static string LocalizedText87() {
            return GetText(GetCultureFlag(), 87);
        }

        /// <summary>
        /// In the default branch, numbers 88 and 91 both use key 21176, and 89 and 92 both use key
        /// 21282. In that language LocalizedText88 and LocalizedText91 return the same string, as
        /// do 89 and 92. Under flag 1 all four use different keys.
        /// </summary>
        internal static string LocalizedText88() {
            return GetText(GetCultureFlag(), 88);
        }

        internal static string LocalizedText89() {
            return GetText(GetCultureFlag(), 89);
        }

        internal static string LocalizedText90() {
            return GetText(GetCultureFlag(), 90);
        }

        /// <summary>
        /// Under flag 1 this returns the string for key 14296. Under any other flag it returns the
        /// same string as LocalizedText88.
        /// </summary>
        internal static string LocalizedText91() {
            return GetText(GetCultureFlag(), 91);
        }

        /// <summary>
        /// Under flag 1 this has its own key, 14406. Under any other flag it matches
        /// LocalizedText89.
        /// </summary>
        internal static string LocalizedText92() {
            return GetText(GetCultureFlag(), 92);
        }

        internal static string LocalizedText93() {
            return GetText(GetCultureFlag(), 93);
        }

        internal static string LocalizedText94() {
            return GetText(GetCultureFlag(), 94);
        }

        internal static string LocalizedText95() {
            return GetText(GetCultureFlag(), 95);
        }

        internal static string LocalizedText96() {
            return GetText(GetCultureFlag(), 96);
        }

        /// <summary>
        /// Highest message number. It pairs with the last case in each table of GetText, and any
        /// higher number would fall outside both tables.
        /// </summary>
        internal static string LocalizedText97() {
            return GetText(GetCultureFlag(), 97);
        }

        /// <summary>
        /// Maps a language flag and a message number to text through two nested switch statements.
        /// A languageIndex of 1 selects the first table, and every other value, including 0 and
        /// values such as -1 or 2, goes to the default table. Example: GetText(1, 5) returns
        /// Cjvtf0fWIq(7644), while GetText(0, 5) and GetText(7, 5) both return Cjvtf0fWIq(15544).
        /// In each table the keys rise with the message number, but nothing in this method depends
        /// on that order.
        /// </summary>
        private static string GetText(int languageIndex, int textIndex) {
            // Starting from the empty string means unmatched message numbers return "" instead of
            // throwing. These are 29, 39, 53, 83, anything below 0 and anything above 97. Callers
            // that need to detect a missing message must test for an empty result.
            string result = "";
            // Only two outcomes exist for the outer switch, flag 1 and everything else. A third
            // language would need its own case here and a matching value from GetCultureFlag.
            switch (languageIndex) {
                // GetCultureFlag produces 1 only when the selected language equals the string from
                // Cjvtf0fWIq(2580), so this table serves that language.
                case 1:
                    switch (textIndex) {
                        // Each case calls Cjvtf0fWIq with a fixed integer key and keeps the
                        // result. Only the matched case runs, so each GetText call makes exactly
                        // one Cjvtf0fWIq call, or none when the number is not listed.
                        case 0: result = ResourceStrings.StringTable.Cjvtf0fWIq(6922); break;
                        case 1: result = ResourceStrings.StringTable.Cjvtf0fWIq(7014); break;
                        case 2: result = ResourceStrings.StringTable.Cjvtf0fWIq(7356); break;
                        case 3: result = ResourceStrings.StringTable.Cjvtf0fWIq(7458); break;
                        case 4: result = ResourceStrings.StringTable.Cjvtf0fWIq(7558); break;
                        case 5: result = ResourceStrings.StringTable.Cjvtf0fWIq(7644); break;
                        case 6: result = ResourceStrings.StringTable.Cjvtf0fWIq(7724); break;
                        case 7: result = ResourceStrings.StringTable.Cjvtf0fWIq(7788); break;
                        case 8: result = ResourceStrings.StringTable.Cjvtf0fWIq(7828); break;
                        case 9: result = ResourceStrings.StringTable.Cjvtf0fWIq(7874); break;
                        case 10: result = ResourceStrings.StringTable.Cjvtf0fWIq(7966); break;
                        case 11: result = ResourceStrings.StringTable.Cjvtf0fWIq(8062); break;
                        case 12: result = ResourceStrings.StringTable.Cjvtf0fWIq(8168); break;
                        case 13: result = ResourceStrings.StringTable.Cjvtf0fWIq(8214); break;
                        case 14: result = ResourceStrings.StringTable.Cjvtf0fWIq(8286); break;
                        case 15: result = ResourceStrings.StringTable.Cjvtf0fWIq(8356); break;
                        case 16: result = ResourceStrings.StringTable.Cjvtf0fWIq(8420); break;
                        case 17: result = ResourceStrings.StringTable.Cjvtf0fWIq(8484); break;
                        case 18: result = ResourceStrings.StringTable.Cjvtf0fWIq(8578); break;
                        case 19: result = ResourceStrings.StringTable.Cjvtf0fWIq(8644); break;
                        case 20: result = ResourceStrings.StringTable.Cjvtf0fWIq(8748); break;
                        case 21: result = ResourceStrings.StringTable.Cjvtf0fWIq(8826); break;
                        case 22: result = ResourceStrings.StringTable.Cjvtf0fWIq(8872); break;
                        case 23: result = ResourceStrings.StringTable.Cjvtf0fWIq(8926); break;
                        case 24: result = ResourceStrings.StringTable.Cjvtf0fWIq(8966); break;
                        case 25: result = ResourceStrings.StringTable.Cjvtf0fWIq(9008); break;
                        case 26: result = ResourceStrings.StringTable.Cjvtf0fWIq(9062); break;
                        case 27: result = ResourceStrings.StringTable.Cjvtf0fWIq(9108); break;
                        case 28: result = ResourceStrings.StringTable.Cjvtf0fWIq(9158); break;
                        // The switch jumps from 28 to 30, matching the missing accessor for 29.
                        case 30: result = ResourceStrings.StringTable.Cjvtf0fWIq(9218); break;
                        case 31: result = ResourceStrings.StringTable.Cjvtf0fWIq(9356); break;
                        case 32: result = ResourceStrings.StringTable.Cjvtf0fWIq(9500); break;
                        case 33: result = ResourceStrings.StringTable.Cjvtf0fWIq(9530); break;
                        case 34: result = ResourceStrings.StringTable.Cjvtf0fWIq(9562); break;
                        case 35: result = ResourceStrings.StringTable.Cjvtf0fWIq(9626); break;
                        case 36: result = ResourceStrings.StringTable.Cjvtf0fWIq(9686); break;
                        case 37: result = ResourceStrings.StringTable.Cjvtf0fWIq(9712); break;
                        case 38: result = ResourceStrings.StringTable.Cjvtf0fWIq(9754); break;
                        // The switch jumps from 38 to 40, matching the missing accessor for 39.
                        case 40: result = ResourceStrings.StringTable.Cjvtf0fWIq(9830); break;
                        case 41: result = ResourceStrings.StringTable.Cjvtf0fWIq(9874); break;
                        case 42: result = ResourceStrings.StringTable.Cjvtf0fWIq(9910); break;
                        case 43: result = ResourceStrings.StringTable.Cjvtf0fWIq(10018); break;
                        case 44: result = ResourceStrings.StringTable.Cjvtf0fWIq(10082); break;
                        case 45: result = ResourceStrings.StringTable.Cjvtf0fWIq(10160); break;
                        case 46: result = ResourceStrings.StringTable.Cjvtf0fWIq(10194); break;
                        case 47: result = ResourceStrings.StringTable.Cjvtf0fWIq(10384); break;
                        case 48: result = ResourceStrings.StringTable.Cjvtf0fWIq(10572); break;
                        case 49: result = ResourceStrings.StringTable.Cjvtf0fWIq(10684); break;
                        case 50: result = ResourceStrings.StringTable.Cjvtf0fWIq(10702); break;
                        case 51: result = ResourceStrings.StringTable.Cjvtf0fWIq(10842); break;
                        case 52: result = ResourceStrings.StringTable.Cjvtf0fWIq(10894); break;
                        // The switch jumps from 52 to 54, matching the missing accessor for 53.
                        case 54: result = ResourceStrings.StringTable.Cjvtf0fWIq(10974); break;
                        case 55: result = ResourceStrings.StringTable.Cjvtf0fWIq(11206); break;
                        case 56: result = ResourceStrings.StringTable.Cjvtf0fWIq(11330); break;
                        case 57: result = ResourceStrings.StringTable.Cjvtf0fWIq(11406); break;
                        case 58: result = ResourceStrings.StringTable.Cjvtf0fWIq(11450); break;
                        case 59: result = ResourceStrings.StringTable.Cjvtf0fWIq(11518); break;
                        case 60: result = ResourceStrings.StringTable.Cjvtf0fWIq(11588); break;
                        case 61: result = ResourceStrings.StringTable.Cjvtf0fWIq(11842); break;
                        case 62: result = ResourceStrings.StringTable.Cjvtf0fWIq(11866); break;
                        case 63: result = ResourceStrings.StringTable.Cjvtf0fWIq(12024); break;
                        case 64: result = ResourceStrings.StringTable.Cjvtf0fWIq(12138); break;
                        case 65: result = ResourceStrings.StringTable.Cjvtf0fWIq(12236); break;
                        case 66: result = ResourceStrings.StringTable.Cjvtf0fWIq(12336); break;
                        case 67: result = ResourceStrings.StringTable.Cjvtf0fWIq(12426); break;
                        case 68: result = ResourceStrings.StringTable.Cjvtf0fWIq(12520); break;
                        case 69: result = ResourceStrings.StringTable.Cjvtf0fWIq(12598); break;
                        case 70: result = ResourceStrings.StringTable.Cjvtf0fWIq(12700); break;
                        case 71: result = ResourceStrings.StringTable.Cjvtf0fWIq(12772); break;
                        case 72: result = ResourceStrings.StringTable.Cjvtf0fWIq(12846); break;
                        case 73: result = ResourceStrings.StringTable.Cjvtf0fWIq(12952); break;
                        case 74: result = ResourceStrings.StringTable.Cjvtf0fWIq(13020); break;
                        case 75: result = ResourceStrings.StringTable.Cjvtf0fWIq(13084); break;
                        case 76: result = ResourceStrings.StringTable.Cjvtf0fWIq(13116); break;
                        case 77: result = ResourceStrings.StringTable.Cjvtf0fWIq(13174); break;
                        case 78: result = ResourceStrings.StringTable.Cjvtf0fWIq(13258); break;
                        case 79: result = ResourceStrings.StringTable.Cjvtf0fWIq(13338); break;
                        case 80: result = ResourceStrings.StringTable.Cjvtf0fWIq(13408); break;
                        case 81: result = ResourceStrings.StringTable.Cjvtf0fWIq(13478); break;
                        case 82: result = ResourceStrings.StringTable.Cjvtf0fWIq(13576); break;
                        // The switch jumps from 82 to 84, matching the missing accessor for 83.
                        case 84: result = ResourceStrings.StringTable.Cjvtf0fWIq(13670); break;
                        case 85: result = ResourceStrings.StringTable.Cjvtf0fWIq(13744); break;
                        case 86: result = ResourceStrings.StringTable.Cjvtf0fWIq(13832); break;
                        case 87: result = ResourceStrings.StringTable.Cjvtf0fWIq(13902); break;
                        case 88: result = ResourceStrings.StringTable.Cjvtf0fWIq(13986); break;
                        case 89: result = ResourceStrings.StringTable.Cjvtf0fWIq(14098); break;
                        case 90: result = ResourceStrings.StringTable.Cjvtf0fWIq(14214); break;
                        case 91: result = ResourceStrings.StringTable.Cjvtf0fWIq(14296); break;
                        case 92: result = ResourceStrings.StringTable.Cjvtf0fWIq(14406); break;
                        case 93: result = ResourceStrings.StringTable.Cjvtf0fWIq(14520); break;
                        case 94: result = ResourceStrings.StringTable.Cjvtf0fWIq(14554); break;
                        case 95: result = ResourceStrings.StringTable.Cjvtf0fWIq(14594); break;
                        case 96: result = ResourceStrings.StringTable.Cjvtf0fWIq(14696); break;
                        // This is the last entry of the flag-1 table. Numbers above 97 match
                        // nothing here and leave result empty.
                        case 97: result = ResourceStrings.StringTable.Cjvtf0fWIq(14822); break;
                    }
                    // C# requires this break because control cannot fall from the case 1 section
                    // into the default section. It also ends the lookup once the flag-1 value has
                    // been stored.
                    break;
                // Flag 0, which GetCultureFlag returns when neither check matches, lands here
                // along with every value other than 1. That makes this table the fallback
                // language.
                default:
                    // Covers the same message numbers as the flag-1 table, with the same gaps, so
                    // every accessor gets text in either language.
                    switch (textIndex) {
                        case 0: result = ResourceStrings.StringTable.Cjvtf0fWIq(14890); break;
                        case 1: result = ResourceStrings.StringTable.Cjvtf0fWIq(14972); break;
                        case 2: result = ResourceStrings.StringTable.Cjvtf0fWIq(15270); break;
                        case 3: result = ResourceStrings.StringTable.Cjvtf0fWIq(15364); break;
                        case 4: result = ResourceStrings.StringTable.Cjvtf0fWIq(15464); break;
                        case 5: result = ResourceStrings.StringTable.Cjvtf0fWIq(15544); break;
                        case 6: result = ResourceStrings.StringTable.Cjvtf0fWIq(15614); break;
                        case 7: result = ResourceStrings.StringTable.Cjvtf0fWIq(15664); break;
                        case 8: result = ResourceStrings.StringTable.Cjvtf0fWIq(15692); break;
                        case 9: result = ResourceStrings.StringTable.Cjvtf0fWIq(15740); break;
                        case 10: result = ResourceStrings.StringTable.Cjvtf0fWIq(15824); break;
                        case 11: result = ResourceStrings.StringTable.Cjvtf0fWIq(15910); break;
                        case 12: result = ResourceStrings.StringTable.Cjvtf0fWIq(16010); break;
                        case 13: result = ResourceStrings.StringTable.Cjvtf0fWIq(16052); break;
                        case 14: result = ResourceStrings.StringTable.Cjvtf0fWIq(16134); break;
                        case 15: result = ResourceStrings.StringTable.Cjvtf0fWIq(16190); break;
                        case 16: result = ResourceStrings.StringTable.Cjvtf0fWIq(16236); break;
                        case 17: result = ResourceStrings.StringTable.Cjvtf0fWIq(16298); break;
                        case 18: result = ResourceStrings.StringTable.Cjvtf0fWIq(16376); break;
                        case 19: result = ResourceStrings.StringTable.Cjvtf0fWIq(16444); break;
                        case 20: result = ResourceStrings.StringTable.Cjvtf0fWIq(16522); break;
                        case 21: result = ResourceStrings.StringTable.Cjvtf0fWIq(16598); break;
                        case 22: result = ResourceStrings.StringTable.Cjvtf0fWIq(16636); break;
                        case 23: result = ResourceStrings.StringTable.Cjvtf0fWIq(16682); break;
                        case 24: result = ResourceStrings.StringTable.Cjvtf0fWIq(16720); break;
                        case 25: result = ResourceStrings.StringTable.Cjvtf0fWIq(16764); break;
                        case 26: result = ResourceStrings.StringTable.Cjvtf0fWIq(16804); break;
                        case 27: result = ResourceStrings.StringTable.Cjvtf0fWIq(16846); break;
                        case 28: result = ResourceStrings.StringTable.Cjvtf0fWIq(16888); break;
                        case 30: result = ResourceStrings.StringTable.Cjvtf0fWIq(16936); break;
                        case 31: result = ResourceStrings.StringTable.Cjvtf0fWIq(17014); break;
                        case 32: result = ResourceStrings.StringTable.Cjvtf0fWIq(17154); break;
                        case 33: result = ResourceStrings.StringTable.Cjvtf0fWIq(17184); break;
                        case 34: result = ResourceStrings.StringTable.Cjvtf0fWIq(17218); break;
                        case 35: result = ResourceStrings.StringTable.Cjvtf0fWIq(17278); break;
                        case 36: result = ResourceStrings.StringTable.Cjvtf0fWIq(17348); break;
                        // Key 9712 is also used by case 37 of the flag-1 table, which makes
                        // message 37 the same in both languages.
                        case 37: result = ResourceStrings.StringTable.Cjvtf0fWIq(9712); break;
                        case 38: result = ResourceStrings.StringTable.Cjvtf0fWIq(17376); break;
                        case 40: result = ResourceStrings.StringTable.Cjvtf0fWIq(17450); break;
                        case 41: result = ResourceStrings.StringTable.Cjvtf0fWIq(17494); break;
                        case 42: result = ResourceStrings.StringTable.Cjvtf0fWIq(17540); break;
                        case 43: result = ResourceStrings.StringTable.Cjvtf0fWIq(17656); break;
                        case 44: result = ResourceStrings.StringTable.Cjvtf0fWIq(17718); break;
                        case 45: result = ResourceStrings.StringTable.Cjvtf0fWIq(17790); break;
                        case 46: result = ResourceStrings.StringTable.Cjvtf0fWIq(17826); break;
                        case 47: result = ResourceStrings.StringTable.Cjvtf0fWIq(17986); break;
                        case 48: result = ResourceStrings.StringTable.Cjvtf0fWIq(18138); break;
                        case 49: result = ResourceStrings.StringTable.Cjvtf0fWIq(18232); break;
                        case 50: result = ResourceStrings.StringTable.Cjvtf0fWIq(18260); break;
                        case 51: result = ResourceStrings.StringTable.Cjvtf0fWIq(18382); break;
                        case 52: result = ResourceStrings.StringTable.Cjvtf0fWIq(18428); break;
                        case 54: result = ResourceStrings.StringTable.Cjvtf0fWIq(18496); break;
                        case 55: result = ResourceStrings.StringTable.Cjvtf0fWIq(18714); break;
                        case 56: result = ResourceStrings.StringTable.Cjvtf0fWIq(18836); break;
                        case 57: result = ResourceStrings.StringTable.Cjvtf0fWIq(18920); break;
                        case 58: result = ResourceStrings.StringTable.Cjvtf0fWIq(18960); break;
                        case 59: result = ResourceStrings.StringTable.Cjvtf0fWIq(19026); break;
                        case 60: result = ResourceStrings.StringTable.Cjvtf0fWIq(19096); break;
                        // Shares key 11842 with case 61 of the flag-1 table, so message 61 is also
                        // the same in both languages.
                        case 61: result = ResourceStrings.StringTable.Cjvtf0fWIq(11842); break;
                        case 62: result = ResourceStrings.StringTable.Cjvtf0fWIq(19306); break;
                        case 63: result = ResourceStrings.StringTable.Cjvtf0fWIq(19442); break;
                        case 64: result = ResourceStrings.StringTable.Cjvtf0fWIq(19526); break;
                        case 65: result = ResourceStrings.StringTable.Cjvtf0fWIq(19610); break;
                        case 66: result = ResourceStrings.StringTable.Cjvtf0fWIq(19694); break;
                        case 67: result = ResourceStrings.StringTable.Cjvtf0fWIq(19760); break;
                        case 68: result = ResourceStrings.StringTable.Cjvtf0fWIq(19840); break;
                        case 69: result = ResourceStrings.StringTable.Cjvtf0fWIq(19894); break;
                        case 70: result = ResourceStrings.StringTable.Cjvtf0fWIq(19970); break;
                        case 71: result = ResourceStrings.StringTable.Cjvtf0fWIq(20048); break;
                        case 72: result = ResourceStrings.StringTable.Cjvtf0fWIq(20128); break;
                        case 73: result = ResourceStrings.StringTable.Cjvtf0fWIq(20202); break;
                        case 74: result = ResourceStrings.StringTable.Cjvtf0fWIq(20274); break;
                        case 75: result = ResourceStrings.StringTable.Cjvtf0fWIq(20344); break;
                        case 76: result = ResourceStrings.StringTable.Cjvtf0fWIq(20392); break;
                        case 77: result = ResourceStrings.StringTable.Cjvtf0fWIq(20452); break;
                        case 78: result = ResourceStrings.StringTable.Cjvtf0fWIq(20532); break;
                        case 79: result = ResourceStrings.StringTable.Cjvtf0fWIq(20610); break;
                        case 80: result = ResourceStrings.StringTable.Cjvtf0fWIq(20678); break;
                        case 81: result = ResourceStrings.StringTable.Cjvtf0fWIq(20734); break;
                        case 82: result = ResourceStrings.StringTable.Cjvtf0fWIq(20816); break;
                        case 84: result = ResourceStrings.StringTable.Cjvtf0fWIq(20892); break;
                        case 85: result = ResourceStrings.StringTable.Cjvtf0fWIq(20958); break;
                        case 86: result = ResourceStrings.StringTable.Cjvtf0fWIq(21034); break;
                        case 87: result = ResourceStrings.StringTable.Cjvtf0fWIq(21096); break;
                        // Key 21176 is used again by case 91 below, so changing what it yields
                        // changes both messages in this language.
                        case 88: result = ResourceStrings.StringTable.Cjvtf0fWIq(21176); break;
                        case 89: result = ResourceStrings.StringTable.Cjvtf0fWIq(21282); break;
                        case 90: result = ResourceStrings.StringTable.Cjvtf0fWIq(21382); break;
                        // Repeats the key of case 88, so messages 88 and 91 are identical in this
                        // language only.
                        case 91: result = ResourceStrings.StringTable.Cjvtf0fWIq(21176); break;
                        // Repeats the key of case 89, so messages 89 and 92 are identical in this
                        // language only.
                        case 92: result = ResourceStrings.StringTable.Cjvtf0fWIq(21282); break;
                        case 93: result = ResourceStrings.StringTable.Cjvtf0fWIq(21470); break;
                        case 94: result = ResourceStrings.StringTable.Cjvtf0fWIq(21502); break;
                        case 95: result = ResourceStrings.StringTable.Cjvtf0fWIq(21564); break;
                        case 96: result = ResourceStrings.StringTable.Cjvtf0fWIq(21656); break;
                        // This is the last entry of the default table. As in the flag-1 table,
                        // numbers above 97 leave result as the empty string.
                        case 97: result = ResourceStrings.StringTable.Cjvtf0fWIq(21768); break;
                    }
                    // Ends the default section. C# requires it even in the last section of a
                    // switch, because the end of a section must not be reachable.
                    break;
            }
            // Returns either the initial empty string or the value Cjvtf0fWIq produced for the
            // matched case, unchanged.
            return result;
        }

        /// <summary>
        /// Returns 1 when the effective language equals the string from Cjvtf0fWIq(2580), and 0
        /// otherwise; no other value is produced. LanguageName is read through its type, so a value
        /// set there overrides the UI culture for every thread. While it is null, each thread
        /// follows its own CurrentUICulture. Example: with LanguageName null and the thread culture
        /// changed between two calls, the two calls can return different flags.
        /// </summary>
        internal static int GetCultureFlag() {
            // 0 is the fallback. It stays unless one of the checks below matches, and GetText
            // treats 0 as its default table.
            int flag = 0;
            // Casting null to object makes this a plain reference comparison. Any == operator
            // defined on LanguageName's type is not used, and the check is simply whether the
            // value is set.
            if (Localization.LanguageResolver.LanguageName == (object)null) {
                // The Length test comes first because Substring(0, 2) throws
                // ArgumentOutOfRangeException on shorter names, such as the empty Name of the
                // invariant culture. The && operator skips the Substring call for those names, and
                // the flag stays 0. Only the first two characters are compared, so a name such as
                // "ab-CD" is tested as "ab". String.Equals compares ordinally and is
                // case-sensitive.
                if (Thread.CurrentThread.CurrentUICulture.Name.Length >= 2 && Thread.CurrentThread.CurrentUICulture.Name.Substring(0, 2).Equals(ResourceStrings.StringTable.Cjvtf0fWIq(2580))) {
                    flag = 1;
                }
            } else {
                // When LanguageName is set, its whole value goes to Equals, with no cut to two
                // characters. Unlike the culture path, a longer value that only begins with the
                // same two characters does not give flag 1, and the thread culture is not
                // consulted at all.
                if (Localization.LanguageResolver.LanguageName.Equals(ResourceStrings.StringTable.Cjvtf0fWIq(2580))) {
                    flag = 1;
                }
            }
            // The flag is computed again on each call and not stored. This keeps every accessor in
            // step with the current LanguageName and thread culture, at the cost of repeating
            // these checks and the Cjvtf0fWIq(2580) call for every string.
            return flag;
        }

    }

}
