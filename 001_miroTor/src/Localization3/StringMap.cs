using System.Collections.Generic;

namespace Localization3
{
    /// <summary>
    /// Lookup table of key/text pairs, filled once in the constructor; nothing here adds, removes
    /// or replaces entries afterwards.
    /// </summary>
    class StringMap
    {
        /// <summary>
        /// Internal and assignable, so other code in the assembly can replace or change the table
        /// after construction; lookups with an absent key throw KeyNotFoundException unless
        /// TryGetValue is used.
        /// </summary>
        internal Dictionary<string, string> Mappings;
        internal StringMap()
        {
            // Runs before any table lookup below, so whatever Initialize sets up is in place
            // before the first Cjvtf0fWIq call; moving it below the Add calls changes that order.
            Startup.AppBootstrap.Initialize();
            // Default comparer, so keys match case-sensitively and ordinally.
            Mappings = new Dictionary<string, string>();
            // Dictionary.Add throws ArgumentException if a key repeats and ArgumentNullException
            // if a key is null, so every key fetched here has to be distinct and non-null or
            // construction fails and no StringMap is produced.
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(21840),ResourceStrings.StringTable.Cjvtf0fWIq(21846));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(21882),ResourceStrings.StringTable.Cjvtf0fWIq(21888));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(21928),ResourceStrings.StringTable.Cjvtf0fWIq(21934));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(21982),ResourceStrings.StringTable.Cjvtf0fWIq(21988));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(22048),ResourceStrings.StringTable.Cjvtf0fWIq(22054));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(22120),ResourceStrings.StringTable.Cjvtf0fWIq(22126));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(22186),ResourceStrings.StringTable.Cjvtf0fWIq(22192));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(22234),ResourceStrings.StringTable.Cjvtf0fWIq(22240));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(22290),ResourceStrings.StringTable.Cjvtf0fWIq(22296));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(22340),ResourceStrings.StringTable.Cjvtf0fWIq(22348));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(22376),ResourceStrings.StringTable.Cjvtf0fWIq(22384));
            // This key comes from offset 1456, far from the neighbouring offsets, while its text
            // sits in sequence with the others; this entry cannot be reordered or renumbered by
            // following the surrounding pattern.
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(1456),ResourceStrings.StringTable.Cjvtf0fWIq(22430));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(22466),ResourceStrings.StringTable.Cjvtf0fWIq(22474));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(22508),ResourceStrings.StringTable.Cjvtf0fWIq(22516));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(22560),ResourceStrings.StringTable.Cjvtf0fWIq(22568));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(22594),ResourceStrings.StringTable.Cjvtf0fWIq(22602));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(22642),ResourceStrings.StringTable.Cjvtf0fWIq(22650));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(22694),ResourceStrings.StringTable.Cjvtf0fWIq(22702));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(22722),ResourceStrings.StringTable.Cjvtf0fWIq(22730));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(22776),ResourceStrings.StringTable.Cjvtf0fWIq(22784));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(22808),ResourceStrings.StringTable.Cjvtf0fWIq(22816));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(22854),ResourceStrings.StringTable.Cjvtf0fWIq(22862));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(22900),ResourceStrings.StringTable.Cjvtf0fWIq(22908));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(22958),ResourceStrings.StringTable.Cjvtf0fWIq(22966));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(23006),ResourceStrings.StringTable.Cjvtf0fWIq(23014));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(23054),ResourceStrings.StringTable.Cjvtf0fWIq(23062));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(23122),ResourceStrings.StringTable.Cjvtf0fWIq(23130));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(23166),ResourceStrings.StringTable.Cjvtf0fWIq(23174));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(23238),ResourceStrings.StringTable.Cjvtf0fWIq(23246));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(23310),ResourceStrings.StringTable.Cjvtf0fWIq(23318));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(23390),ResourceStrings.StringTable.Cjvtf0fWIq(23398));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(23468),ResourceStrings.StringTable.Cjvtf0fWIq(23476));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(23556),ResourceStrings.StringTable.Cjvtf0fWIq(23564));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(23624),ResourceStrings.StringTable.Cjvtf0fWIq(23632));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(23684),ResourceStrings.StringTable.Cjvtf0fWIq(23692));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(23746),ResourceStrings.StringTable.Cjvtf0fWIq(23754));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(23808),ResourceStrings.StringTable.Cjvtf0fWIq(23816));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(23870),ResourceStrings.StringTable.Cjvtf0fWIq(23878));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(23936),ResourceStrings.StringTable.Cjvtf0fWIq(23944));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(23992),ResourceStrings.StringTable.Cjvtf0fWIq(24000));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(24020),ResourceStrings.StringTable.Cjvtf0fWIq(24028));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(24076),ResourceStrings.StringTable.Cjvtf0fWIq(24084));
            Mappings.Add(ResourceStrings.StringTable.Cjvtf0fWIq(24118),ResourceStrings.StringTable.Cjvtf0fWIq(24126));
        }
    }
}
