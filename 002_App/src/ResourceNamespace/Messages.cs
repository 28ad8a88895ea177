// Names and message texts of the licence service documents. The code names each entry but not
// its text: every value is the member's own name.
namespace ResourceNamespace
{
    /// <summary>
    /// Every member returns its own name through nameof, so renaming a member also changes the text
    /// it yields, and any lookup keyed by that text has to be renamed with it.
    /// </summary>
    internal static class Messages
    {
        /// <summary>
        /// Odd names stay exactly as written, because the name is the returned value. Order carries
        /// no meaning here: members are sorted ordinally, with capitals before lower case.
        /// </summary>
        internal static string A7XOA4EpOt() { return nameof(A7XOA4EpOt); }
        internal static string BqnYV5P8sN() { return nameof(BqnYV5P8sN); }
        internal static string DefaultMessage() { return nameof(DefaultMessage); }
        internal static string DeviceLabel() { return nameof(DeviceLabel); }
        internal static string GetClockWarning() { return nameof(GetClockWarning); }
        internal static string GetConfigurationError() { return nameof(GetConfigurationError); }
        internal static string GetEndpoint() { return nameof(GetEndpoint); }
        internal static string GetExpiryWarning() { return nameof(GetExpiryWarning); }
        internal static string GetInvalidLicence() { return nameof(GetInvalidLicence); }
        internal static string GetUnknownProduct() { return nameof(GetUnknownProduct); }
        internal static string GetUserCountError() { return nameof(GetUserCountError); }
        internal static string J6vYgcTtRQ() { return nameof(J6vYgcTtRQ); }
        internal static string LMyoBijr5U() { return nameof(LMyoBijr5U); }
        internal static string MXxoWB43o2() { return nameof(MXxoWB43o2); }
        internal static string NoUpdateText() { return nameof(NoUpdateText); }
        internal static string OejY3bUL6J() { return nameof(OejY3bUL6J); }
        internal static string S5glbBlK97() { return nameof(S5glbBlK97); }
        internal static string TLyY5exbVE() { return nameof(TLyY5exbVE); }
        internal static string UpToDateText() { return nameof(UpToDateText); }
        internal static string UpdateAvailableText() { return nameof(UpdateAvailableText); }
        internal static string Yo9Yn5R5qM() { return nameof(Yo9Yn5R5qM); }
        internal static string aNJlTiDTLw() { return nameof(aNJlTiDTLw); }
        internal static string abKO7MInuT() { return nameof(abKO7MInuT); }
        internal static string gD5Ob9w3tC() { return nameof(gD5Ob9w3tC); }
        internal static string gxMog0H8wV() { return nameof(gxMog0H8wV); }
        internal static string hA9Yq1i7iE() { return nameof(hA9Yq1i7iE); }
        internal static string hFtO0cZSWj() { return nameof(hFtO0cZSWj); }
        internal static string jPVYwttWKi() { return nameof(jPVYwttWKi); }
        internal static string ktCOTggZXt() { return nameof(ktCOTggZXt); }
        internal static string m3dYlyb7d9() { return nameof(m3dYlyb7d9); }
        internal static string nNGomVW1QE() { return nameof(nNGomVW1QE); }
        internal static string nQ8lKZfXJf() { return nameof(nQ8lKZfXJf); }
        internal static string oe6oQvoxNW() { return nameof(oe6oQvoxNW); }
        internal static string oilOuSxXRN() { return nameof(oilOuSxXRN); }
        internal static string swdOpIBOGx() { return nameof(swdOpIBOGx); }
        internal static string sx6YUMij5I() { return nameof(sx6YUMij5I); }
        internal static string uW2luATtfO() { return nameof(uW2luATtfO); }
        internal static string wRYOREhAYb() { return nameof(wRYOREhAYb); }
        internal static string xF1YpODeUL() { return nameof(xF1YpODeUL); }
    }
}
