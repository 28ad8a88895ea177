/*
 * Maps integer license edition codes to display text and back, with every string fetched by
 * numeric key from ResourceStrings.StringTable. The codes run from 0 to 9. GetLabel and
 * ParseEdition share one set of label getters, so a label produced for a code is the text
 * ParseEdition compares against. GetEditionText picks between two label sets depending on its
 * second argument.
 */
namespace Licensing
{
    internal class LicenseType
    {
        /// <summary>
        /// Codes are plain ints with no enum, so callers may pass any int; unmatched values fall
        /// through to "" or None in the methods below.
        /// </summary>
        internal static int None { get; } = 0;
        internal static int Single { get; } = 1;
        internal static int Second { get; } = 2;
        internal static int Net { get; } = 3;
        /// <summary>
        /// Method-backed codes return constants just like the properties, so comparisons with ==
        /// treat both forms the same.
        /// </summary>
        internal static int GetEnterprise() => 4;
        internal static int Freeware { get; } = 5;
        internal static int GetEvaluation() => 6;
        internal static int Server { get; } = 7;
        internal static int GetSiteEdition() => 8;
        internal static int Multiple { get; } = 9;

        /// <summary>
        /// Each getter does a fresh table lookup per call; ParseEdition may therefore perform up to
        /// ten lookups for one string.
        /// </summary>
        internal static string GetSingleLabel() => ResourceStrings.StringTable.Get(6364);
        internal static string GetSecondLabel() => ResourceStrings.StringTable.Get(6380);
        internal static string GetNetworkLabel() => ResourceStrings.StringTable.Get(6396);
        /// <summary>
        /// Used only by ParseEdition, so a second spelling also parses to the enterprise code,
        /// while GetLabel only ever emits GetEnterpriseLabel.
        /// </summary>
        internal static string GetEnterpriseAltLabel() => ResourceStrings.StringTable.Get(6414);
        internal static string GetEnterpriseLabel() => ResourceStrings.StringTable.Get(6440);
        internal static string GetFreewareLabel() => ResourceStrings.StringTable.Get(6468);
        internal static string GetEvaluationLabel() => ResourceStrings.StringTable.Get(6488);
        internal static string GetServerLabel() => ResourceStrings.StringTable.Get(6516);
        internal static string GetSiteLabel() => ResourceStrings.StringTable.Get(6548);
        internal static string GetMultipleLabel() => ResourceStrings.StringTable.Get(6580);

        /// <summary>
        /// Chooses the text for edition e; o equal to 1 selects one key set and any other o selects
        /// the other.
        /// </summary>
        internal static string GetEditionText(int e, int o)
        {
            // Stays "" when e matches none of the ten codes, in either branch.
            string r = "";
            switch (o)
            {
                // Example: e = 3 (Net) yields key 6648 here, whereas the default branch yields
                // 6396.
                case 1:
                    if (e == None) r = ResourceStrings.StringTable.Get(6600);
                    else if (e == Single) r = ResourceStrings.StringTable.Get(6622);
                    else if (e == Net) r = ResourceStrings.StringTable.Get(6648);
                    else if (e == GetEnterprise()) r = ResourceStrings.StringTable.Get(6668);
                    else if (e == Freeware) r = ResourceStrings.StringTable.Get(6468);
                    else if (e == GetEvaluation()) r = ResourceStrings.StringTable.Get(6680);
                    else if (e == Server) r = ResourceStrings.StringTable.Get(6708);
                    else if (e == Multiple) r = ResourceStrings.StringTable.Get(6580);
                    else if (e == GetSiteEdition()) r = ResourceStrings.StringTable.Get(6736);
                    else if (e == Second) r = ResourceStrings.StringTable.Get(6780);
                    break;
                // Several keys here equal the GetXLabel getters' keys, such as Net's 6396, so this
                // branch usually matches GetLabel; Freeware and Multiple use the same key in both
                // branches.
                default:
                    if (e == None) r = ResourceStrings.StringTable.Get(6810);
                    else if (e == Single) r = ResourceStrings.StringTable.Get(6364);
                    else if (e == Net) r = ResourceStrings.StringTable.Get(6396);
                    else if (e == GetEnterprise()) r = ResourceStrings.StringTable.Get(6440);
                    else if (e == Freeware) r = ResourceStrings.StringTable.Get(6468);
                    else if (e == GetEvaluation()) r = ResourceStrings.StringTable.Get(6828);
                    else if (e == Server) r = ResourceStrings.StringTable.Get(6856);
                    else if (e == Multiple) r = ResourceStrings.StringTable.Get(6580);
                    else if (e == GetSiteEdition()) r = ResourceStrings.StringTable.Get(6888);
                    else if (e == Second) r = ResourceStrings.StringTable.Get(6380);
                    break;
            }
            return r;
        }

        /// <summary>
        /// None and any unknown code return "" rather than a label.
        /// </summary>
        internal static string GetLabel(int e)
        {
            if (e == Single) return GetSingleLabel();
            else if (e == Second) return GetSecondLabel();
            else if (e == Net) return GetNetworkLabel();
            else if (e == GetEnterprise()) return GetEnterpriseLabel();
            else if (e == Freeware) return GetFreewareLabel();
            else if (e == GetEvaluation()) return GetEvaluationLabel();
            else if (e == Server) return GetServerLabel();
            else if (e == GetSiteEdition()) return GetSiteLabel();
            else if (e == Multiple) return GetMultipleLabel();
            else return "";
        }

        /// <summary>
        /// e must not be null, since Equals is called on it. Comparison is an exact, case-sensitive
        /// match, tested in this order, so the first equal label wins; anything unmatched returns
        /// None.
        /// </summary>
        internal static int ParseEdition(string e)
        {
            if (e.Equals(GetSingleLabel())) return Single;
            else if (e.Equals(GetSecondLabel())) return Second;
            else if (e.Equals(GetNetworkLabel())) return Net;
            else if (e.Equals(GetEnterpriseAltLabel())) return GetEnterprise();
            else if (e.Equals(GetEnterpriseLabel())) return GetEnterprise();
            else if (e.Equals(GetFreewareLabel())) return Freeware;
            else if (e.Equals(GetEvaluationLabel())) return GetEvaluation();
            else if (e.Equals(GetServerLabel())) return Server;
            else if (e.Equals(GetSiteLabel())) return GetSiteEdition();
            else if (e.Equals(GetMultipleLabel())) return Multiple;
            else return None;
        }
    }
}
