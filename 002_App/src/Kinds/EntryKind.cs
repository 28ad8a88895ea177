/*
 * Defines ten entry kinds as integer codes 0 through 9 and converts between those codes and
 * display text fetched by numeric resource id through ResourceLookup.RVJCSRliqt. GetName and Parse
 * map codes to names and back. The numbered aliases forward to them or to fixed codes, while
 * Describe picks one of two text sets by a style flag. Every member is static, and each name is
 * looked up afresh on every access rather than stored.
 */
using Localization2;

namespace Kinds
{
    internal class EntryKind
    {
        //---- Kind values ---
        internal static int Unknown
        {
            get { return 0; }
        }

        internal static int Single
        {
            get { return 1; }
        }

        internal static int Second
        {
            get { return 2; }
        }

        internal static int Net
        {
            get { return 3; }
        }

        internal static int Fourth
        {
            get { return 4; }
        }

        internal static int Freeware
        {
            get { return 5; }
        }

        internal static int Sixth
        {
            get { return 6; }
        }

        internal static int Seventh
        {
            get { return 7; }
        }

        internal static int Eighth
        {
            get { return 8; }
        }

        internal static int Multiple
        {
            get { return 9; }
        }

        //---- Kind names ---
        private static string Text(int id)
        {
            // Every name property and every Describe branch goes through here, so each call
            // performs a fresh resource lookup by id.
            return ResourceLookup.RVJCSRliqt(id);
        }

        internal static string SingleName
        {
            get { return Text(8426); }
        }

        internal static string SecondName
        {
            get { return Text(8456); }
        }

        internal static string NetName
        {
            get { return Text(1054); }
        }

        /// <summary>
        /// Only Parse reads this, as a second spelling that also yields Fourth. GetName never
        /// returns it.
        /// </summary>
        internal static string FourthAlternateName
        {
            get { return Text(8472); }
        }

        internal static string FourthName
        {
            get { return Text(8498); }
        }

        internal static string FreewareName
        {
            get { return Text(8526); }
        }

        internal static string SixthName
        {
            get { return Text(8546); }
        }

        internal static string SeventhName
        {
            get { return Text(8574); }
        }

        internal static string EighthName
        {
            get { return Text(8606); }
        }

        internal static string MultipleName
        {
            get { return Text(8638); }
        }

        public EntryKind()
        {
            // All members are static, so constructing an instance only runs the bootstrap
            // Initialize call.
            Startup.AppBootstrap.Initialize();
        }

        // Other names the readers and resolvers use for the kinds above: the trial kind
        // (Fourth, whose day count defaults to 30), the evaluation kind (Sixth), the server kind
        // (Seventh) and no kind (Unknown).
        internal static int GetPhysical() { return Fourth; }
        internal static int GetDefaultKind() { return Fourth; }
        internal static int GetDefault() { return Fourth; }
        internal static int GetPx() { return Fourth; }
        internal static int PXn1ImlpXq() { return Fourth; }
        internal static int GetReserved() { return Sixth; }
        internal static int GetTd() { return Sixth; }
        internal static int GetNetType() { return Seventh; }
        internal static int GetNetworkKind() { return Unknown; }
        internal static string GetRequiredName() { return NetName; }
        /// <summary>
        /// FromName and ToText are thin aliases of Parse and GetName and behave the same way on
        /// unmatched input.
        /// </summary>
        internal static int FromName(object name) { return Parse(name); }
        internal static string ToText(int kind) { return GetName(kind); }

        internal static string Describe(int kind, int style)
        {
            // Style 1 selects one text set. Any other style value, such as 0 or -1, falls through
            // to the second set, which shares ids with GetName for Single, Second, Net, Fourth,
            // Freeware and Multiple. Unlike GetName, both sets give Unknown its own resource text,
            // and a code outside 0..9 returns an empty string.
            if (style == 1)
            {
                if (kind == Unknown) { return Text(8658); }
                if (kind == Single) { return Text(8680); }
                if (kind == Net) { return Text(8706); }
                if (kind == Fourth) { return Text(8726); }
                if (kind == Freeware) { return Text(8526); }
                if (kind == Sixth) { return Text(8738); }
                if (kind == Seventh) { return Text(8766); }
                if (kind == Multiple) { return Text(8638); }
                if (kind == Eighth) { return Text(8794); }
                if (kind == Second) { return Text(8838); }
                return "";
            }

            if (kind == Unknown) { return Text(8868); }
            if (kind == Single) { return Text(8426); }
            if (kind == Net) { return Text(1054); }
            if (kind == Fourth) { return Text(8498); }
            if (kind == Freeware) { return Text(8526); }
            if (kind == Sixth) { return Text(8886); }
            if (kind == Seventh) { return Text(8914); }
            if (kind == Multiple) { return Text(8638); }
            if (kind == Eighth) { return Text(8946); }
            if (kind == Second) { return Text(8456); }
            return "";
        }

        internal static string GetName(int kind)
        {
            // Unknown and any code outside 1..9 fall through to an empty string, whereas Describe
            // gives Unknown a resource text.
            if (kind == Single) { return SingleName; }
            if (kind == Second) { return SecondName; }
            if (kind == Net) { return NetName; }
            if (kind == Fourth) { return FourthName; }
            if (kind == Freeware) { return FreewareName; }
            if (kind == Sixth) { return SixthName; }
            if (kind == Seventh) { return SeventhName; }
            if (kind == Eighth) { return EighthName; }
            if (kind == Multiple) { return MultipleName; }
            return "";
        }

        internal static int Parse(object name)
        {
            // The cast needs a string: any other object type throws InvalidCastException, and null
            // passes the cast but throws NullReferenceException at the first Equals.
            string text = (string)name;
            // Comparisons are ordinal and case-sensitive, and the first match wins. For example,
            // Parse(FourthAlternateName) returns 4, but GetName(4) returns FourthName, so that
            // spelling does not round-trip.
            if (text.Equals(SingleName)) { return Single; }
            if (text.Equals(SecondName)) { return Second; }
            if (text.Equals(NetName)) { return Net; }
            if (text.Equals(FourthAlternateName)) { return Fourth; }
            if (text.Equals(FourthName)) { return Fourth; }
            if (text.Equals(FreewareName)) { return Freeware; }
            if (text.Equals(SixthName)) { return Sixth; }
            if (text.Equals(SeventhName)) { return Seventh; }
            if (text.Equals(EighthName)) { return Eighth; }
            if (text.Equals(MultipleName)) { return Multiple; }
            return Unknown;
        }
    }
}
