/*
 * Maps 94 numbered accessors to string resources through two parallel tables of resource ids, and
 * picks one table on each call by a language check. Each ReadStringEntry accessor passes a fixed
 * slot index and a culture key to DecodeString. DecodeString uses AlternateEntries when the key is
 * 1 and DefaultEntries otherwise, then hands the stored id to LookupStringObject.
 * ComputeCultureKey supplies the key by comparing either RuntimeHost.HostState.g9EfiIqvUv or the
 * first two letters of the current thread's UI culture name with resource string 3038. Neither the
 * key nor any string is cached, so every accessor call repeats the check and the lookup.
 */
namespace StringTable
{
    /// <summary>
    /// Both tables must keep the same length and the same zero positions, because one slot index is
    /// applied to whichever table the key selects.
    /// </summary>
    internal class StringResolver
    {
        /// <summary>
        /// Read by IsInstanceMissing and GetInstance. GetInstance returns null while this is unset,
        /// and throws InvalidCastException if it holds any object that is not a StringResolver.
        /// </summary>
        private static object instance;

        /// <summary>
        /// Resource ids used when the culture key is 1, in 98 slots indexed 0 to 97. A 0 marks an
        /// empty slot at indices 29, 39, 53 and 83; for these DecodeString returns an empty string
        /// and does no lookup. Slots 37 and 61 hold the same ids as the matching DefaultEntries
        /// slots, so those two strings are the same under either key.
        /// </summary>
        private static readonly int[] AlternateEntries =
        {
            9444, 9536, 9878, 9980, 10080, 10166, 10246, 10310, 10350, 10396,
            10488, 10584, 10690, 10736, 10808, 10878, 10942, 11006, 11100, 11166,
            11270, 11348, 11394, 11448, 11488, 11530, 11584, 11630, 11680, 0,
            11740, 11878, 12022, 12052, 12084, 12148, 12208, 12234, 12276, 0,
            12352, 12396, 12432, 12540, 12604, 12682, 12716, 12906, 13094, 13206,
            13224, 13364, 13416, 0, 13496, 13728, 13852, 13928, 13972, 14040,
            14110, 14364, 14388, 14546, 14660, 14758, 14858, 14948, 15042, 15120,
            15222, 15294, 15368, 15474, 15542, 15606, 15638, 15696, 15780, 15860,
            15930, 16000, 16098, 0, 16192, 16266, 16354, 16424, 16508, 16620,
            16736, 16818, 16928, 17042, 17076, 17116, 17218, 17344
        };

        /// <summary>
        /// Resource ids used for any key other than 1, matched slot for slot with AlternateEntries
        /// and with zeros in the same four positions. Slots 91 and 92 repeat the ids in slots 88
        /// and 89, so each of those pairs resolves to identical text.
        /// </summary>
        private static readonly int[] DefaultEntries =
        {
            17412, 17494, 17792, 17886, 17986, 18066, 18136, 18186, 18214, 18262,
            18346, 18432, 18532, 18574, 18656, 18712, 18758, 18820, 18898, 18966,
            19044, 19120, 19158, 19204, 19242, 19286, 19326, 19368, 19410, 0,
            19458, 19536, 19676, 19706, 19740, 19800, 19870, 12234, 19898, 0,
            19972, 20016, 20062, 20178, 20240, 20312, 20348, 20508, 20660, 20754,
            20782, 20904, 20950, 0, 21018, 21236, 21358, 21442, 21482, 21548,
            21618, 14364, 21828, 21964, 22048, 22132, 22216, 22282, 22362, 22416,
            22492, 22570, 22650, 22724, 22796, 22866, 22914, 22974, 23054, 23132,
            23200, 23256, 23338, 0, 23414, 23480, 23556, 23618, 23698, 23804,
            23904, 23698, 23804, 23992, 24024, 24086, 24178, 24290
        };

        /// <summary>
        /// Each accessor is bound to one fixed slot. Some call GetCultureKey and others
        /// ComputeCultureKey, and some call DecodeString while others call the object-returning
        /// DecodeStringObject and cast the result. All give the same result, because GetCultureKey
        /// forwards to ComputeCultureKey and DecodeStringObject forwards to DecodeString. The
        /// attribute only sets the special-name metadata flag on each method.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry01() => (string)DecodeStringObject(GetCultureKey(), 0);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry02() => DecodeString(ComputeCultureKey(), 1);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry03() => (string)DecodeStringObject(GetCultureKey(), 2);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry04() => (string)DecodeStringObject(GetCultureKey(), 3);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry05() => (string)DecodeStringObject(GetCultureKey(), 4);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry06() => (string)DecodeStringObject(GetCultureKey(), 5);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry07() => (string)DecodeStringObject(GetCultureKey(), 6);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry08() => (string)DecodeStringObject(GetCultureKey(), 7);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry09() => DecodeString(GetCultureKey(), 8);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry10() => (string)DecodeStringObject(GetCultureKey(), 9);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry11() => DecodeString(GetCultureKey(), 10);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry12() => DecodeString(GetCultureKey(), 11);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry13() => (string)DecodeStringObject(ComputeCultureKey(), 12);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry14() => (string)DecodeStringObject(GetCultureKey(), 13);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry15() => (string)DecodeStringObject(GetCultureKey(), 14);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry16() => (string)DecodeStringObject(GetCultureKey(), 15);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry17() => DecodeString(ComputeCultureKey(), 16);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry18() => (string)DecodeStringObject(GetCultureKey(), 17);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry19() => (string)DecodeStringObject(ComputeCultureKey(), 18);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry20() => (string)DecodeStringObject(GetCultureKey(), 19);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry21() => (string)DecodeStringObject(GetCultureKey(), 20);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry22() => (string)DecodeStringObject(GetCultureKey(), 21);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry23() => (string)DecodeStringObject(GetCultureKey(), 22);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry24() => (string)DecodeStringObject(GetCultureKey(), 23);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry25() => DecodeString(ComputeCultureKey(), 24);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry26() => DecodeString(GetCultureKey(), 25);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry27() => (string)DecodeStringObject(GetCultureKey(), 26);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry28() => DecodeString(GetCultureKey(), 27);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry29() => (string)DecodeStringObject(GetCultureKey(), 28);
        /// <summary>
        /// Slot numbers skip the zero slots 29, 39, 53 and 83. Through ReadStringEntry29 the slot
        /// is the accessor number minus one, and each skip shifts that offset by one. So
        /// ReadStringEntry30 reads slot 30, ReadStringEntry39 reads 40, ReadStringEntry52 reads 54
        /// and ReadStringEntry81 reads 84.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry30() => (string)DecodeStringObject(GetCultureKey(), 30);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry31() => DecodeString(GetCultureKey(), 31);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry32() => DecodeString(GetCultureKey(), 32);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry33() => DecodeString(GetCultureKey(), 33);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry34() => (string)DecodeStringObject(GetCultureKey(), 34);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry35() => (string)DecodeStringObject(GetCultureKey(), 35);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry36() => (string)DecodeStringObject(GetCultureKey(), 36);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry37() => DecodeString(GetCultureKey(), 37);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry38() => (string)DecodeStringObject(GetCultureKey(), 38);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry39() => (string)DecodeStringObject(GetCultureKey(), 40);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry40() => DecodeString(GetCultureKey(), 41);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry41() => (string)DecodeStringObject(GetCultureKey(), 42);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry42() => (string)DecodeStringObject(GetCultureKey(), 43);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry43() => (string)DecodeStringObject(GetCultureKey(), 44);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry44() => DecodeString(GetCultureKey(), 45);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry45() => DecodeString(ComputeCultureKey(), 46);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry46() => (string)DecodeStringObject(GetCultureKey(), 47);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry47() => (string)DecodeStringObject(ComputeCultureKey(), 48);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry48() => (string)DecodeStringObject(GetCultureKey(), 49);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry49() => DecodeString(GetCultureKey(), 50);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry50() => (string)DecodeStringObject(GetCultureKey(), 51);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry51() => (string)DecodeStringObject(GetCultureKey(), 52);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry52() => DecodeString(GetCultureKey(), 54);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry53() => (string)DecodeStringObject(GetCultureKey(), 55);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry54() => (string)DecodeStringObject(GetCultureKey(), 56);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry55() => DecodeString(GetCultureKey(), 57);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry56() => (string)DecodeStringObject(ComputeCultureKey(), 58);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry57() => (string)DecodeStringObject(GetCultureKey(), 59);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry58() => (string)DecodeStringObject(GetCultureKey(), 60);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry59() => DecodeString(GetCultureKey(), 61);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry60() => (string)DecodeStringObject(ComputeCultureKey(), 62);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry61() => (string)DecodeStringObject(GetCultureKey(), 63);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry62() => (string)DecodeStringObject(ComputeCultureKey(), 64);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry63() => (string)DecodeStringObject(GetCultureKey(), 65);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry64() => (string)DecodeStringObject(ComputeCultureKey(), 66);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry65() => DecodeString(GetCultureKey(), 67);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry66() => DecodeString(ComputeCultureKey(), 68);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry67() => (string)DecodeStringObject(GetCultureKey(), 69);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry68() => DecodeString(GetCultureKey(), 70);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry69() => DecodeString(GetCultureKey(), 71);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry70() => (string)DecodeStringObject(GetCultureKey(), 72);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry71() => DecodeString(GetCultureKey(), 73);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry72() => DecodeString(GetCultureKey(), 74);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry73() => (string)DecodeStringObject(GetCultureKey(), 75);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry74() => DecodeString(GetCultureKey(), 76);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry75() => (string)DecodeStringObject(GetCultureKey(), 77);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry76() => (string)DecodeStringObject(ComputeCultureKey(), 78);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry77() => DecodeString(GetCultureKey(), 79);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry78() => (string)DecodeStringObject(ComputeCultureKey(), 80);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry79() => DecodeString(GetCultureKey(), 81);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry80() => (string)DecodeStringObject(GetCultureKey(), 82);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry81() => (string)DecodeStringObject(ComputeCultureKey(), 84);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry82() => (string)DecodeStringObject(GetCultureKey(), 85);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry83() => DecodeString(GetCultureKey(), 86);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry84() => DecodeString(GetCultureKey(), 87);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry85() => (string)DecodeStringObject(GetCultureKey(), 88);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry86() => (string)DecodeStringObject(ComputeCultureKey(), 89);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry87() => DecodeString(ComputeCultureKey(), 90);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry88() => DecodeString(ComputeCultureKey(), 91);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry89() => (string)DecodeStringObject(GetCultureKey(), 92);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry90() => DecodeString(GetCultureKey(), 93);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry91() => (string)DecodeStringObject(ComputeCultureKey(), 94);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry92() => (string)DecodeStringObject(GetCultureKey(), 95);
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry93() => DecodeString(GetCultureKey(), 96);
        /// <summary>
        /// Reads slot 97, the final slot of both tables. A new accessor needs a new slot in both
        /// arrays; otherwise the range check in DecodeString returns an empty string.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName] internal static string ReadStringEntry94() => (string)DecodeStringObject(GetCultureKey(), 97);

        /// <summary>
        /// Resolves one slot to text. For example, key 1 with index 0 looks up id 9444, while key
        /// 0, or any other value besides 1, with index 0 looks up id 17412.
        /// </summary>
        private static string DecodeString(int cultureKey, int index)
        {
            // Only the exact value 1 selects the alternate table. ComputeCultureKey returns only 0
            // or 1, but any other integer passed in also falls to DefaultEntries.
            int[] entries = cultureKey == 1 ? AlternateEntries : DefaultEntries;
            // Negative indexes, indexes past the end and zero-id slots all stop here. A bad index
            // therefore gives an empty string instead of an IndexOutOfRangeException or a lookup
            // of id 0.
            if (index < 0 || index >= entries.Length || entries[index] == 0)
            {
                return "";
            }
            // The cast expects the resource lookup to return a string. Any other object type
            // throws InvalidCastException, while null passes through as a null string.
            return (string)LookupStringObject(entries[index]);
        }

        /// <summary>
        /// Returns 1 when the selected language text matches resource string 3038, and 0 otherwise.
        /// A non-null host value takes priority over the thread culture.
        /// </summary>
        internal static int ComputeCultureKey()
        {
            // A null host value means none is set, so the current thread's UI culture decides
            // instead.
            if (RuntimeHost.HostState.g9EfiIqvUv == null)
            {
                // Culture names begin with the language code, so characters 0 and 1 of a name such
                // as fr-FR give fr. That text is then compared with resource 3038. The culture
                // name must be at least two characters long, or Substring throws
                // ArgumentOutOfRangeException.
                bool languageMatches = StringEquals(SubstringOf(GetCultureName(GetThreadUICulture(GetCurrentThread())), 0, 2), LookupStringObject(3038));
                return languageMatches ? 1 : 0;
            }
            // Here the whole host value is compared, not just its first two characters. It must
            // equal the text of resource 3038 exactly to select the alternate table, so a full
            // culture name like fr-FR would give 0.
            bool configuredMatches = StringEquals(RuntimeHost.HostState.g9EfiIqvUv, LookupStringObject(3038));
            return configuredMatches ? 1 : 0;
        }
        /// <summary>
        /// Calling GetCultureKey or ComputeCultureKey gives the same value, and neither caches it.
        /// If the culture or the host value changes between two accessor calls, the second call can
        /// read from the other table.
        /// </summary>
        internal static int GetCultureKey() => ComputeCultureKey();
        /// <summary>
        /// Returns DecodeString's result typed as object; callers cast it back to string.
        /// </summary>
        internal static object DecodeStringObject(int cultureKey, int index) => DecodeString(cultureKey, index);
        internal static bool IsInstanceMissing() => instance == null;
        internal static StringResolver GetInstance() => (StringResolver)instance;
        /// <summary>
        /// Every string passes through this one call, both table entries and the comparison text
        /// with id 3038. Changing the id-to-string source therefore affects both tables and the
        /// culture check together.
        /// </summary>
        internal static object LookupStringObject(int id) => Resources.ResourceStrings.gheDKg0V85(id);
        /// <summary>
        /// Returns the thread running the accessor, so the culture check follows whichever thread
        /// asks for the string.
        /// </summary>
        internal static object GetCurrentThread() => System.Threading.Thread.CurrentThread;
        /// <summary>
        /// The UI culture decides, not CurrentCulture, so changing only regional formatting
        /// settings does not switch tables.
        /// </summary>
        internal static object GetThreadUICulture(object thread) => ((System.Threading.Thread)thread).CurrentUICulture;
        internal static object GetCultureName(object culture) => ((System.Globalization.CultureInfo)culture).Name;
        /// <summary>
        /// Both arguments go straight to string.Substring. A text shorter than start plus length
        /// throws instead of being shortened.
        /// </summary>
        internal static object SubstringOf(object text, int start, int length) => ((string)text).Substring(start, length);
        /// <summary>
        /// string.Equals(string) compares ordinally and is case-sensitive, so en and EN differ. A
        /// null right side returns false, and a null left side throws NullReferenceException.
        /// </summary>
        internal static bool StringEquals(object left, object right) => ((string)left).Equals((string)right);
        internal static void InitializeHost() => Startup.AppBootstrap.Initialize();
        /// <summary>
        /// Each construction runs InitializeHost, which calls Startup.AppBootstrap.Initialize. The
        /// static accessors need no instance and never reach this call.
        /// </summary>
        public StringResolver()
        {
            InitializeHost();
        }
    }
}
