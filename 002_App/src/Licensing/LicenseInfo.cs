/*
 * Gives the rest of the program named access to a fixed set of strings held by
 * TokenStore.ResourceStrings. Each property or method passes one hard-coded integer id to
 * GetString and returns what comes back. Some accessors call GetString directly and others go
 * through their class's LookupString wrapper. Both routes reach the same method with the same id.
 * No values are cached or stored here, so every read repeats the lookup, and the accessors can be
 * called in any order.
 */
namespace Licensing {

    /// <summary>
    /// LicenseInfo declares no members of its own beyond the four static-only nested classes, so
    /// callers reach the strings through qualified names such as LicenseInfo.UpdateInfo.Demo.
    /// </summary>
    internal class LicenseInfo {

        /// <summary>
        /// LicenseDetails mixes properties with Get-prefixed methods. Both kinds perform one lookup
        /// per call, so the choice between them changes only the call syntax, not the result or its
        /// cost.
        /// </summary>
        internal class LicenseDetails {

            internal static string Name {
                get {
                    // LookupString is typed as object, so the cast is needed to compile. A null
                    // result passes through the cast as null, while a returned object that is not
                    // a string would throw InvalidCastException at this point.
                    return (string)LicenseDetails.LookupString(628);
                }
            }

            /// <summary>
            /// Inside LicenseDetails the simple name Version resolves to this string property, so
            /// System.Version would have to be written fully qualified within this class.
            /// </summary>
            internal static string Version {
                get {
                    return (string)LicenseDetails.LookupString(7284);
                }
            }

            internal static string Type {
                get {
                    return (string)LicenseDetails.LookupString(31626);
                }
            }

            internal static string Users {
                get {
                    return (string)LicenseDetails.LookupString(31632);
                }
            }

            internal static string Days {
                get {
                    // This accessor skips LookupString and calls GetString directly. The result is
                    // the same as LookupString(364) cast to string, with no intermediate
                    // object-typed value.
                    return TokenStore.ResourceStrings.GetString(364);
                }
            }

            internal static string Date {
                get {
                    return (string)LicenseDetails.LookupString(31638);
                }
            }

            internal static string FirstPayment {
                get {
                    return TokenStore.ResourceStrings.GetString(284);
                }
            }

            /// <summary>
            /// This FPS reads id 7140, while UpdateInfo.FPS reads 31980. The two same-named members
            /// therefore return separate entries and are not interchangeable.
            /// </summary>
            internal static string FPS {
                get {
                    return (string)LicenseDetails.LookupString(7140);
                }
            }

            /// <summary>
            /// Methods and properties here behave alike: each call performs a fresh lookup, so two
            /// calls return whatever GetString yields for id 7302 at each moment.
            /// </summary>
            internal static string GetLicenseKey() {
                return (string)LicenseDetails.LookupString(7302);
            }

            internal static string GetLicenseOwner() {
                return (string)LicenseDetails.LookupString(31646);
            }

            internal static string Products {
                get {
                    return TokenStore.ResourceStrings.GetString(290);
                }
            }

            internal static string LicenseName {
                get {
                    return (string)LicenseDetails.LookupString(31654);
                }
            }

            internal static string GetLicenseSerial() {
                return (string)LicenseDetails.LookupString(31662);
            }

            internal static string Company {
                get {
                    return (string)LicenseDetails.LookupString(31670);
                }
            }

            internal static string RegistrationTime {
                get {
                    return (string)LicenseDetails.LookupString(620);
                }
            }

            internal static string GetLicenseEmail() {
                return (string)LicenseDetails.LookupString(31142);
            }

            internal static string GetLicenseExpiry() {
                return (string)LicenseDetails.LookupString(7296);
            }

            internal static string GetLicenseTier() {
                return (string)LicenseDetails.LookupString(31678);
            }

            internal static string GetLicenseSeats() {
                return TokenStore.ResourceStrings.GetString(2966);
            }

            /// <summary>
            /// Every nested class has its own copy of this wrapper, all with the same body.
            /// Changing how lookups work means editing every copy and also the accessors that call
            /// GetString directly.
            /// </summary>
            internal static object LookupString(int id) {
                return TokenStore.ResourceStrings.GetString(id);
            }
        }

        /// <summary>
        /// CustomerInfo follows the same pattern with three accessors. GetCustomerNote is a method
        /// rather than a property, but it differs from the other two only in call syntax.
        /// </summary>
        internal class CustomerInfo {

            internal static string CustomerName {
                get {
                    return (string)CustomerInfo.LookupString(31686);
                }
            }

            internal static string CustomerAddress {
                get {
                    return (string)CustomerInfo.LookupString(31694);
                }
            }

            internal static string GetCustomerNote() {
                return (string)CustomerInfo.LookupString(442);
            }

            internal static object LookupString(int id) {
                return TokenStore.ResourceStrings.GetString(id);
            }
        }

        /// <summary>
        /// EditionInfo pairs each plain value with a Build-prefixed counterpart on a distinct id,
        /// for example MajorVersion on 1524 and BuildMajorVersion on 6962. No Build value is
        /// computed from its plain counterpart here.
        /// </summary>
        internal class EditionInfo {

            internal static string MajorVersion {
                get {
                    return (string)EditionInfo.LookupString(1524);
                }
            }

            internal static string SubVersion {
                get {
                    return (string)EditionInfo.LookupString(1532);
                }
            }

            internal static string Identifier {
                get {
                    return (string)EditionInfo.LookupString(5374);
                }
            }

            internal static string BuildMajorVersion {
                get {
                    return (string)EditionInfo.LookupString(6962);
                }
            }

            internal static string BuildSubVersion {
                get {
                    return (string)EditionInfo.LookupString(6972);
                }
            }

            internal static string BuildIdentifier {
                get {
                    return (string)EditionInfo.LookupString(6952);
                }
            }

            /// <summary>
            /// Same wrapper as in LicenseDetails. It is kept per class, so EditionInfo can be used
            /// without referencing the other nested classes.
            /// </summary>
            internal static object LookupString(int id) {
                return TokenStore.ResourceStrings.GetString(id);
            }
        }

        /// <summary>
        /// UpdateInfo is the largest group and mixes wrapper calls with direct GetString calls in
        /// no fixed pattern. When adding an accessor, either form gives the same string for a given
        /// id.
        /// </summary>
        internal class UpdateInfo {

            /// <summary>
            /// Inside UpdateInfo the simple name TimeSpan resolves to this string property, so
            /// System.TimeSpan must be fully qualified anywhere within this class.
            /// </summary>
            internal static string TimeSpan {
                get {
                    return (string)UpdateInfo.LookupString(31702);
                }
            }

            /// <summary>
            /// Demo calls GetString directly with 6868. Like every accessor in this class, it keeps
            /// no copy of the value it returns.
            /// </summary>
            internal static string Demo {
                get {
                    return TokenStore.ResourceStrings.GetString(6868);
                }
            }

            internal static string Function {
                get {
                    return TokenStore.ResourceStrings.GetString(31710);
                }
            }

            internal static string Text {
                get {
                    return (string)UpdateInfo.LookupString(31730);
                }
            }

            internal static string GetUpdateFlag() {
                return (string)UpdateInfo.LookupString(31742);
            }

            internal static string UtcTimestamp {
                get {
                    return (string)UpdateInfo.LookupString(31760);
                }
            }

            internal static string Desc {
                get {
                    return TokenStore.ResourceStrings.GetString(31770);
                }
            }

            internal static string ProductState {
                get {
                    return TokenStore.ResourceStrings.GetString(31782);
                }
            }

            /// <summary>
            /// UpdateInfo.Version uses id 29342 and LicenseDetails.Version uses 7284, so the two
            /// can hold different strings despite the shared name.
            /// </summary>
            internal static string Version {
                get {
                    return (string)UpdateInfo.LookupString(29342);
                }
            }

            internal static string GetUpdateChannel() {
                return (string)UpdateInfo.LookupString(31810);
            }

            internal static string GetUpdateSource() {
                return (string)UpdateInfo.LookupString(31840);
            }

            internal static string GetUpdatePolicy() {
                return (string)UpdateInfo.LookupString(31874);
            }

            /// <summary>
            /// GetUpdateHint and GetUpdateBuild call GetString directly, while the neighbouring Get
            /// methods use LookupString. Only the route differs, not the kind of value returned.
            /// </summary>
            internal static string GetUpdateHint() {
                return TokenStore.ResourceStrings.GetString(31894);
            }

            internal static string GetUpdateBuild() {
                return TokenStore.ResourceStrings.GetString(31902);
            }

            internal static string GetUpdateNotes() {
                return (string)UpdateInfo.LookupString(31910);
            }

            internal static string GetUpdateSize() {
                return (string)UpdateInfo.LookupString(31918);
            }

            internal static string GetUpdateDate() {
                return (string)UpdateInfo.LookupString(31926);
            }

            internal static string GetUpdateUrl() {
                return (string)UpdateInfo.LookupString(31936);
            }

            internal static string GetUpdateHash() {
                return (string)UpdateInfo.LookupString(31948);
            }

            internal static string GetUpdateMirror() {
                return (string)UpdateInfo.LookupString(31958);
            }

            internal static string FPS {
                get {
                    return (string)UpdateInfo.LookupString(31980);
                }
            }

            /// <summary>
            /// Reading GetUpdateCheckResult passes 31990 to LookupString, which hands it to
            /// GetString. The method then casts the returned object to string.
            /// </summary>
            internal static string GetUpdateCheckResult() {
                return (string)UpdateInfo.LookupString(31990);
            }

            internal static string GetUpdateCatalog() {
                return TokenStore.ResourceStrings.GetString(32000);
            }

            internal static string React {
                get {
                    return TokenStore.ResourceStrings.GetString(7068);
                }
            }

            /// <summary>
            /// Each Upd-prefixed member reads its own id. Reading UpdAvail, for example, passes
            /// 32010 through LookupString and casts the result. This class does no joining or
            /// formatting, so a path built from UpdDLPath and UpdDLSubPath is not assembled here.
            /// </summary>
            internal static string UpdAvail {
                get {
                    return (string)UpdateInfo.LookupString(32010);
                }
            }

            internal static string UpdNeedLic {
                get {
                    return (string)UpdateInfo.LookupString(32030);
                }
            }

            internal static string UpdDLPath {
                get {
                    return (string)UpdateInfo.LookupString(32054);
                }
            }

            internal static string UpdDLSubPath {
                get {
                    return TokenStore.ResourceStrings.GetString(32076);
                }
            }

            /// <summary>
            /// UpdFileSize and UpdFileOffset return strings, not numbers. Any arithmetic needs a
            /// parse, and that parse can fail if the stored text is not numeric.
            /// </summary>
            internal static string UpdFileSize {
                get {
                    return (string)UpdateInfo.LookupString(32104);
                }
            }

            internal static string UpdFileName {
                get {
                    return (string)UpdateInfo.LookupString(32130);
                }
            }

            internal static string UpdFileOffset {
                get {
                    return (string)UpdateInfo.LookupString(32156);
                }
            }

            internal static string UpdFileBlock {
                get {
                    return (string)UpdateInfo.LookupString(32186);
                }
            }

            internal static string UpdDLDestName {
                get {
                    return (string)UpdateInfo.LookupString(32214);
                }
            }

            internal static string UpdSetupFileName {
                get {
                    return TokenStore.ResourceStrings.GetString(32244);
                }
            }

            internal static string UpdInfoFileName {
                get {
                    return TokenStore.ResourceStrings.GetString(32280);
                }
            }

            /// <summary>
            /// UpdInfoFileSize and UpdInfoFileNameDate are separate entries from UpdInfoFileName.
            /// This code does not derive any of them from the others.
            /// </summary>
            internal static string UpdInfoFileSize {
                get {
                    return (string)UpdateInfo.LookupString(32314);
                }
            }

            internal static string UpdInfoFileNameDate {
                get {
                    return (string)UpdateInfo.LookupString(32348);
                }
            }

            internal static string ProdName {
                get {
                    return TokenStore.ResourceStrings.GetString(32390);
                }
            }

            /// <summary>
            /// Both maintenance-date members return raw strings. Neither is parsed into a DateTime
            /// here, so callers depend on whatever text format the stored entries use.
            /// </summary>
            internal static string DateMaintenanceLast {
                get {
                    return (string)UpdateInfo.LookupString(32410);
                }
            }

            internal static string DateMaintenanceElap {
                get {
                    return (string)UpdateInfo.LookupString(32452);
                }
            }

            /// <summary>
            /// Process is typed string. Inside UpdateInfo this name hides any Process type that the
            /// file's imports might otherwise bring into scope.
            /// </summary>
            internal static string Process {
                get {
                    return (string)UpdateInfo.LookupString(32494);
                }
            }

            internal static string Platform {
                get {
                    return (string)UpdateInfo.LookupString(32512);
                }
            }

            internal static string State {
                get {
                    return TokenStore.ResourceStrings.GetString(32532);
                }
            }

            /// <summary>
            /// CompanyUpdate reads id 7016, which differs from LicenseDetails.Company on 31670, so
            /// the two company-related strings are separate entries.
            /// </summary>
            internal static string CompanyUpdate {
                get {
                    return (string)UpdateInfo.LookupString(7016);
                }
            }

            /// <summary>
            /// ActivateExpiredRents is the last direct GetString call in the class and follows the
            /// same one-lookup-per-read rule as the rest.
            /// </summary>
            internal static string ActivateExpiredRents {
                get {
                    return TokenStore.ResourceStrings.GetString(30866);
                }
            }

            /// <summary>
            /// This is the final copy of the shared wrapper. Keeping its object return type means
            /// every caller in UpdateInfo that uses it must cast the result to string.
            /// </summary>
            internal static object LookupString(int id) {
                return TokenStore.ResourceStrings.GetString(id);
            }
        }
    }
}
