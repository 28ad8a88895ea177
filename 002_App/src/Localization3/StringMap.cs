/*
 * Builds a table of string pairs at construction time, taking both each key and each value from
 * Localization2.ResourceLookup.GetString by numeric id. The constructor first calls
 * Startup.AppBootstrap.Initialize, then creates a fresh dictionary and adds 43 pairs one after
 * another. Results are held in the Mappings field, which other code in the assembly can read or
 * replace directly.
 */
using System.Collections.Generic;

namespace Localization3
{
    /// <summary>
    /// Has no members beyond the table and the constructor that fills it, so each instance carries
    /// its own copy of the pairs.
    /// </summary>
    class StringMap
    {
        /// <summary>
        /// Uses the default string comparer, which is ordinal and case-sensitive, so lookups must
        /// match a key exactly; being a mutable internal field, code elsewhere in the assembly can
        /// add, remove or swap entries after construction.
        /// </summary>
        internal Dictionary<string, string> Mappings;
        /// <summary>
        /// A StringMap is fully populated when this returns; if Initialize or any lookup throws, no
        /// instance is produced.
        /// </summary>
        internal StringMap()
        {
            // Runs before any table lookup below, so whatever Initialize sets up is in place
            // before the first lookup; moving it below the Add calls changes that order.
            Startup.AppBootstrap.Initialize();
            // Assigned only here, so a second StringMap gets a separate dictionary rather than
            // sharing one.
            Mappings = new Dictionary<string, string>();
            // Within each Add the key lookup runs before the value lookup, following C#'s
            // left-to-right argument order; Add throws if a returned key is null or already
            // present, which stops the constructor mid-table.
            Mappings.Add(Localization2.ResourceLookup.GetString(21840),Localization2.ResourceLookup.GetString(21846));
            Mappings.Add(Localization2.ResourceLookup.GetString(21882),Localization2.ResourceLookup.GetString(21888));
            Mappings.Add(Localization2.ResourceLookup.GetString(21928),Localization2.ResourceLookup.GetString(21934));
            Mappings.Add(Localization2.ResourceLookup.GetString(21982),Localization2.ResourceLookup.GetString(21988));
            Mappings.Add(Localization2.ResourceLookup.GetString(22048),Localization2.ResourceLookup.GetString(22054));
            Mappings.Add(Localization2.ResourceLookup.GetString(22120),Localization2.ResourceLookup.GetString(22126));
            Mappings.Add(Localization2.ResourceLookup.GetString(22186),Localization2.ResourceLookup.GetString(22192));
            Mappings.Add(Localization2.ResourceLookup.GetString(22234),Localization2.ResourceLookup.GetString(22240));
            Mappings.Add(Localization2.ResourceLookup.GetString(22290),Localization2.ResourceLookup.GetString(22296));
            Mappings.Add(Localization2.ResourceLookup.GetString(22340),Localization2.ResourceLookup.GetString(22348));
            Mappings.Add(Localization2.ResourceLookup.GetString(22376),Localization2.ResourceLookup.GetString(22384));
            // Takes its key from an id outside the ascending run used by the surrounding lines;
            // the key must still differ from every other key, or this Add throws just as a
            // duplicate would.
            Mappings.Add(Localization2.ResourceLookup.GetString(1456),Localization2.ResourceLookup.GetString(22430));
            Mappings.Add(Localization2.ResourceLookup.GetString(22466),Localization2.ResourceLookup.GetString(22474));
            Mappings.Add(Localization2.ResourceLookup.GetString(22508),Localization2.ResourceLookup.GetString(22516));
            Mappings.Add(Localization2.ResourceLookup.GetString(22560),Localization2.ResourceLookup.GetString(22568));
            Mappings.Add(Localization2.ResourceLookup.GetString(22594),Localization2.ResourceLookup.GetString(22602));
            Mappings.Add(Localization2.ResourceLookup.GetString(22642),Localization2.ResourceLookup.GetString(22650));
            Mappings.Add(Localization2.ResourceLookup.GetString(22694),Localization2.ResourceLookup.GetString(22702));
            Mappings.Add(Localization2.ResourceLookup.GetString(22722),Localization2.ResourceLookup.GetString(22730));
            Mappings.Add(Localization2.ResourceLookup.GetString(22776),Localization2.ResourceLookup.GetString(22784));
            Mappings.Add(Localization2.ResourceLookup.GetString(22808),Localization2.ResourceLookup.GetString(22816));
            Mappings.Add(Localization2.ResourceLookup.GetString(22854),Localization2.ResourceLookup.GetString(22862));
            Mappings.Add(Localization2.ResourceLookup.GetString(22900),Localization2.ResourceLookup.GetString(22908));
            Mappings.Add(Localization2.ResourceLookup.GetString(22958),Localization2.ResourceLookup.GetString(22966));
            Mappings.Add(Localization2.ResourceLookup.GetString(23006),Localization2.ResourceLookup.GetString(23014));
            Mappings.Add(Localization2.ResourceLookup.GetString(23054),Localization2.ResourceLookup.GetString(23062));
            Mappings.Add(Localization2.ResourceLookup.GetString(23122),Localization2.ResourceLookup.GetString(23130));
            Mappings.Add(Localization2.ResourceLookup.GetString(23166),Localization2.ResourceLookup.GetString(23174));
            Mappings.Add(Localization2.ResourceLookup.GetString(23238),Localization2.ResourceLookup.GetString(23246));
            Mappings.Add(Localization2.ResourceLookup.GetString(23310),Localization2.ResourceLookup.GetString(23318));
            Mappings.Add(Localization2.ResourceLookup.GetString(23390),Localization2.ResourceLookup.GetString(23398));
            Mappings.Add(Localization2.ResourceLookup.GetString(23468),Localization2.ResourceLookup.GetString(23476));
            Mappings.Add(Localization2.ResourceLookup.GetString(23556),Localization2.ResourceLookup.GetString(23564));
            Mappings.Add(Localization2.ResourceLookup.GetString(23624),Localization2.ResourceLookup.GetString(23632));
            Mappings.Add(Localization2.ResourceLookup.GetString(23684),Localization2.ResourceLookup.GetString(23692));
            Mappings.Add(Localization2.ResourceLookup.GetString(23746),Localization2.ResourceLookup.GetString(23754));
            Mappings.Add(Localization2.ResourceLookup.GetString(23808),Localization2.ResourceLookup.GetString(23816));
            Mappings.Add(Localization2.ResourceLookup.GetString(23870),Localization2.ResourceLookup.GetString(23878));
            Mappings.Add(Localization2.ResourceLookup.GetString(23936),Localization2.ResourceLookup.GetString(23944));
            Mappings.Add(Localization2.ResourceLookup.GetString(23992),Localization2.ResourceLookup.GetString(24000));
            Mappings.Add(Localization2.ResourceLookup.GetString(24020),Localization2.ResourceLookup.GetString(24028));
            Mappings.Add(Localization2.ResourceLookup.GetString(24076),Localization2.ResourceLookup.GetString(24084));
            // Last pair added; the dictionary then holds 43 entries provided every key came back
            // distinct and non-null.
            Mappings.Add(Localization2.ResourceLookup.GetString(24118),Localization2.ResourceLookup.GetString(24126));
        }
    }
}
