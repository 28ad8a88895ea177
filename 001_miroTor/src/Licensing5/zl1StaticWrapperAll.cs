/*
 * Provides the string keys and display names used for licensing data, reports, a product-info key
 * list and table columns. None of these strings appear as literals: every property and method
 * looks up its string by integer index from ResourceStrings.StringTable, or forwards to another
 * member that does. LicensingKeys sorts the key names into nested classes by topic, ReportNames
 * and ColumnNames supply report titles and column headers, and ProductInfoList copies the
 * ProductInfoKeys values into a list when it is built. Nothing is cached, so each read calls
 * GetString again and gets whatever the table returns at that moment.
 */
namespace Licensing5 {
    using Reports2;
    using Columns2;
    using Licensing5;
    using Lists;
    
    
    /// <summary>
    /// Holds no state of its own. It only groups the nested key classes, so callers reach a key by
    /// a full path such as LicensingKeys.ProductInfoKeys.Name. The same short name can appear in
    /// more than one nested class with a different index, so the enclosing class matters as well as
    /// the member name.
    /// </summary>
    internal class LicensingKeys
    {
        
        /// <summary>
        /// Key names for product information. ProductInfoList in the Lists namespace adds all 19 of
        /// these members in its constructor. A key added here is therefore missing from that list
        /// until the constructor is changed to add it too.
        /// </summary>
        internal class ProductInfoKeys
        {
            /// <summary>
            /// Like every getter in this file, this does a table lookup on each access rather than
            /// returning a stored value. A caller that reads it in a tight loop pays for the lookup
            /// each time and may want to keep it in a local.
            /// </summary>
            internal static string Name {
                get {
                    return ResourceStrings.StringTable.GetString(768);
                }
            }
            internal static string Version {
                get {
                    return ResourceStrings.StringTable.GetString(5868);
                }
            }
            internal static string Type {
                get {
                    return ResourceStrings.StringTable.GetString(66126);
                }
            }
            internal static string Users {
                get {
                    return ResourceStrings.StringTable.GetString(66132);
                }
            }
            internal static string Days {
                get {
                    return ResourceStrings.StringTable.GetString(504);
                }
            }
            internal static string Date {
                get {
                    return ResourceStrings.StringTable.GetString(66138);
                }
            }
            /// <summary>
            /// FP and FPS use different indices (424 and 5724), so they are separate keys even
            /// though their names overlap. UpdateAndLicenceKeys.FPS uses a third index, 66472, and
            /// so is a different key from this one.
            /// </summary>
            internal static string FP {
                get {
                    return ResourceStrings.StringTable.GetString(424);
                }
            }
            internal static string FPS {
                get {
                    return ResourceStrings.StringTable.GetString(5724);
                }
            }
            internal static string SN {
                get {
                    return ResourceStrings.StringTable.GetString(5886);
                }
            }
            /// <summary>
            /// Unlike the neighbouring properties, this is a method and carries the SpecialName
            /// metadata flag, so callers must write ProductCode() with parentheses. ProductInfoList
            /// and UpdateAndLicenceKeys.ProductCodeText both call it this way.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal static string ProductCode() {
                return ResourceStrings.StringTable.GetString(66146);
            }
            internal static string Products {
                get {
                    return ResourceStrings.StringTable.GetString(430);
                }
            }
            internal static string LN {
                get {
                    return ResourceStrings.StringTable.GetString(66154);
                }
            }
            /// <summary>
            /// Called as a method like ProductCode. It sits in ProductInfoList's constructor just
            /// before Co, which keeps the same relative order as the declarations here.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal static string ProductKey() {
                return ResourceStrings.StringTable.GetString(66162);
            }
            /// <summary>
            /// Uses index 66170, while UpdateAndLicenceKeys.Co uses 5600. Code that expects one Co
            /// key for both product info and licence data would get two different strings.
            /// </summary>
            internal static string Co {
                get {
                    return ResourceStrings.StringTable.GetString(66170);
                }
            }
            internal static string RT {
                get {
                    return ResourceStrings.StringTable.GetString(760);
                }
            }
            /// <summary>
            /// ProductLanguage is declared before ProductEdition here, but ProductInfoList adds
            /// Edition first. Code that relies on list positions must follow the list's order, not
            /// the order of the declarations.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal static string ProductLanguage() {
                return ResourceStrings.StringTable.GetString(65820);
            }
            [System.Runtime.CompilerServices.SpecialName]
            internal static string ProductEdition() {
                return ResourceStrings.StringTable.GetString(5880);
            }
            [System.Runtime.CompilerServices.SpecialName]
            internal static string ProductBuild() {
                return ResourceStrings.StringTable.GetString(66178);
            }
            [System.Runtime.CompilerServices.SpecialName]
            internal static string ProductRegion() {
                return ResourceStrings.StringTable.GetString(2580);
            }
        }
        
        /// <summary>
        /// Key names for contact details: two properties and one method-style accessor,
        /// SupportContact, which must be called with parentheses.
        /// </summary>
        internal class ContactKeys
        {
            internal static string CT {
                get {
                    return ResourceStrings.StringTable.GetString(66186);
                }
            }
            internal static string MT {
                get {
                    return ResourceStrings.StringTable.GetString(66194);
                }
            }
            [System.Runtime.CompilerServices.SpecialName]
            internal static string SupportContact() {
                return ResourceStrings.StringTable.GetString(582);
            }
        }
        
        /// <summary>
        /// Key names for module data. MV, SV and ID use indices 3870, 3878 and 3886, the same ones
        /// used by ColumnNames.MV, SV and ID, so these keys and those column headers are always the
        /// same strings. The B-prefixed members use their own indices.
        /// </summary>
        internal class ModuleKeys
        {
            internal static string MV {
                get {
                    return ResourceStrings.StringTable.GetString(3870);
                }
            }
            internal static string SV {
                get {
                    return ResourceStrings.StringTable.GetString(3878);
                }
            }
            internal static string ID {
                get {
                    return ResourceStrings.StringTable.GetString(3886);
                }
            }
            /// <summary>
            /// BMV, BSV and BID use indices 5546, 5556 and 5536. These are not the indices of MV,
            /// SV and ID, so each B-key is a separate string rather than a variant derived from its
            /// unprefixed partner.
            /// </summary>
            internal static string BMV {
                get {
                    return ResourceStrings.StringTable.GetString(5546);
                }
            }
            internal static string BSV {
                get {
                    return ResourceStrings.StringTable.GetString(5556);
                }
            }
            internal static string BID {
                get {
                    return ResourceStrings.StringTable.GetString(5536);
                }
            }
        }
        
        /// <summary>
        /// Key names for licence activation, connection settings and update download data. Many of
        /// these are method-style accessors called with parentheses, mixed with plain properties.
        /// Two members, ProductCodeText and StatusText, return no string of their own and forward
        /// to other keys.
        /// </summary>
        internal class UpdateAndLicenceKeys
        {
            internal static string TS {
                get {
                    return ResourceStrings.StringTable.GetString(66202);
                }
            }
            internal static string Demo {
                get {
                    return ResourceStrings.StringTable.GetString(5440);
                }
            }
            internal static string Function {
                get {
                    return ResourceStrings.StringTable.GetString(66210);
                }
            }
            internal static string Text {
                get {
                    return ResourceStrings.StringTable.GetString(66230);
                }
            }
            [System.Runtime.CompilerServices.SpecialName]
            internal static string DetailText() {
                return ResourceStrings.StringTable.GetString(66242);
            }
            internal static string UTC {
                get {
                    return ResourceStrings.StringTable.GetString(66260);
                }
            }
            internal static string Desc {
                get {
                    return ResourceStrings.StringTable.GetString(66270);
                }
            }
            internal static string ProductState {
                get {
                    return ResourceStrings.StringTable.GetString(66282);
                }
            }
            /// <summary>
            /// Uses index 24720, not the 5868 used by ProductInfoKeys.Version, so the licence
            /// Version key and the product Version key are different strings.
            /// </summary>
            internal static string Version {
                get {
                    return ResourceStrings.StringTable.GetString(24720);
                }
            }
            /// <summary>
            /// The ServerAddress, ServerPort and Proxy accessors that follow work the same way.
            /// Each returns a key name from its own index and holds no actual address, port or
            /// credential.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal static string ActivationKeyText() {
                return ResourceStrings.StringTable.GetString(66310);
            }
            [System.Runtime.CompilerServices.SpecialName]
            internal static string ActivationCodeText() {
                return ResourceStrings.StringTable.GetString(66340);
            }
            [System.Runtime.CompilerServices.SpecialName]
            internal static string ExpiryText() {
                return ResourceStrings.StringTable.GetString(66374);
            }
            [System.Runtime.CompilerServices.SpecialName]
            internal static string ExpiryDateText() {
                return ResourceStrings.StringTable.GetString(36632);
            }
            [System.Runtime.CompilerServices.SpecialName]
            internal static string ServerAddressText() {
                return ResourceStrings.StringTable.GetString(66394);
            }
            [System.Runtime.CompilerServices.SpecialName]
            internal static string ServerPortText() {
                return ResourceStrings.StringTable.GetString(66402);
            }
            [System.Runtime.CompilerServices.SpecialName]
            internal static string ProxyAddressText() {
                return ResourceStrings.StringTable.GetString(66410);
            }
            [System.Runtime.CompilerServices.SpecialName]
            internal static string ProxyPortText() {
                return ResourceStrings.StringTable.GetString(66418);
            }
            [System.Runtime.CompilerServices.SpecialName]
            internal static string ProxyUserText() {
                return ResourceStrings.StringTable.GetString(66428);
            }
            [System.Runtime.CompilerServices.SpecialName]
            internal static string ProxyPasswordText() {
                return ResourceStrings.StringTable.GetString(66440);
            }
            [System.Runtime.CompilerServices.SpecialName]
            internal static string ProxyDomainText() {
                return ResourceStrings.StringTable.GetString(66450);
            }
            // Other names the activator uses for the product code and product state keys.
            internal static string ProductCodeText() { return ProductInfoKeys.ProductCode(); }
            /// <summary>
            /// Returns the ProductState property defined above. StatusText therefore always equals
            /// ProductState, and changing ProductState's index changes both.
            /// </summary>
            internal static string StatusText() { return ProductState; }
            /// <summary>
            /// Hides nothing in ProductInfoKeys, because the two classes are unrelated. Inside this
            /// class an unqualified FPS means this one, index 66472.
            /// </summary>
            internal static string FPS {
                get {
                    return ResourceStrings.StringTable.GetString(66472);
                }
            }
            [System.Runtime.CompilerServices.SpecialName]
            internal static string LicenceKeyText() {
                return ResourceStrings.StringTable.GetString(66482);
            }
            [System.Runtime.CompilerServices.SpecialName]
            internal static string LicenceOwnerText() {
                return ResourceStrings.StringTable.GetString(66492);
            }
            /// <summary>
            /// React and the Upd properties that follow are plain properties, read without
            /// parentheses, unlike the Text-suffixed accessors above them.
            /// </summary>
            internal static string React {
                get {
                    return ResourceStrings.StringTable.GetString(5652);
                }
            }
            internal static string UpdAvail {
                get {
                    return ResourceStrings.StringTable.GetString(66502);
                }
            }
            internal static string UpdNeedLic {
                get {
                    return ResourceStrings.StringTable.GetString(66522);
                }
            }
            internal static string UpdDLPath {
                get {
                    return ResourceStrings.StringTable.GetString(66546);
                }
            }
            internal static string UpdDLSubPath {
                get {
                    return ResourceStrings.StringTable.GetString(66568);
                }
            }
            /// <summary>
            /// UpdFileSize, UpdFileOffset and UpdFileBlock are only key names. Converting or
            /// range-checking the values stored under them happens wherever those values are read,
            /// not in this class.
            /// </summary>
            internal static string UpdFileSize {
                get {
                    return ResourceStrings.StringTable.GetString(66596);
                }
            }
            internal static string UpdFileName {
                get {
                    return ResourceStrings.StringTable.GetString(66622);
                }
            }
            internal static string UpdFileOffset {
                get {
                    return ResourceStrings.StringTable.GetString(66648);
                }
            }
            internal static string UpdFileBlock {
                get {
                    return ResourceStrings.StringTable.GetString(66678);
                }
            }
            internal static string UpdDLDestName {
                get {
                    return ResourceStrings.StringTable.GetString(66706);
                }
            }
            internal static string UpdSetupFileName {
                get {
                    return ResourceStrings.StringTable.GetString(66736);
                }
            }
            internal static string UpdInfoFileName {
                get {
                    return ResourceStrings.StringTable.GetString(66772);
                }
            }
            internal static string UpdInfoFileSize {
                get {
                    return ResourceStrings.StringTable.GetString(66806);
                }
            }
            internal static string UpdInfoFileNameDate {
                get {
                    return ResourceStrings.StringTable.GetString(66840);
                }
            }
            internal static string ProdName {
                get {
                    return ResourceStrings.StringTable.GetString(66882);
                }
            }
            internal static string DateMaintenanceLast {
                get {
                    return ResourceStrings.StringTable.GetString(66902);
                }
            }
            internal static string DateMaintenanceElap {
                get {
                    return ResourceStrings.StringTable.GetString(66944);
                }
            }
            internal static string Process {
                get {
                    return ResourceStrings.StringTable.GetString(41410);
                }
            }
            internal static string Platform {
                get {
                    return ResourceStrings.StringTable.GetString(66986);
                }
            }
            internal static string State {
                get {
                    return ResourceStrings.StringTable.GetString(26156);
                }
            }
            /// <summary>
            /// Index 5600, which differs from ProductInfoKeys.Co (66170). Inside this class an
            /// unqualified Co means this one.
            /// </summary>
            internal static string Co {
                get {
                    return ResourceStrings.StringTable.GetString(5600);
                }
            }
            /// <summary>
            /// The last licence key. It uses index 65544, the lowest index in this class.
            /// </summary>
            internal static string ActivateExpiredRents {
                get {
                    return ResourceStrings.StringTable.GetString(65544);
                }
            }
        }
    }
}

namespace Reports2
{
    using Licensing5;
    using Columns2;
    using Lists;
    
    
    /// <summary>
    /// Display names for reports. Most reports come in pairs, a title and a matching Key member
    /// with its own index. ActivationsDetailed, ActivationsSummary and AvailabilityWartung have no
    /// Key member.
    /// </summary>
    internal class ReportNames
    {
        
        internal static string ActivationsDetailed {
            get {
                return ResourceStrings.StringTable.GetString(3236);
            }
        }
        
        internal static string ActivationsSummary {
            get {
                return ResourceStrings.StringTable.GetString(3278);
            }
        }
        
        internal static string LicenceOverviewAll {
            get {
                return ResourceStrings.StringTable.GetString(3318);
            }
        }
        
        /// <summary>
        /// The Key members follow their titles in the index sequence (3318 then 3358 here), but
        /// each is a separate lookup. A report's title and its key can therefore differ, and must
        /// not be used in place of each other.
        /// </summary>
        internal static string LicenceOverviewAllKey {
            get {
                return ResourceStrings.StringTable.GetString(3358);
            }
        }
        
        internal static string LicenceOverviewAllDetailed {
            get {
                return ResourceStrings.StringTable.GetString(3404);
            }
        }
        
        internal static string LicenceOverviewAllDetailedKey {
            get {
                return ResourceStrings.StringTable.GetString(3460);
            }
        }
        
        internal static string LicenceOverviewShort {
            get {
                return ResourceStrings.StringTable.GetString(3522);
            }
        }
        
        internal static string LicenceOverviewShortKey {
            get {
                return ResourceStrings.StringTable.GetString(3566);
            }
        }
        
        internal static string AvailabilityOfNewVersions {
            get {
                return ResourceStrings.StringTable.GetString(3616);
            }
        }
        
        internal static string AvailabilityOfNewVersionsKey {
            get {
                return ResourceStrings.StringTable.GetString(3670);
            }
        }
        
        /// <summary>
        /// Has no matching Key member, unlike the report names around it. Code that builds a
        /// title-to-key map by pairing names will find nothing to pair with this one.
        /// </summary>
        internal static string AvailabilityWartung {
            get {
                return ResourceStrings.StringTable.GetString(3730);
            }
        }
        
        /// <summary>
        /// LicenceOverviewRental and its Key are the last pair, at indices 3772 and 3818.
        /// </summary>
        internal static string LicenceOverviewRental {
            get {
                return ResourceStrings.StringTable.GetString(3772);
            }
        }
        
        internal static string LicenceOverviewRentalKey {
            get {
                return ResourceStrings.StringTable.GetString(3818);
            }
        }
    }
}

namespace Lists
{
    using Licensing5;
    using Columns2;
    using Lists;
    
    
    /// <summary>
    /// A list of product-info key names built by inheriting List&lt;string&gt;. It stays fully
    /// changeable after construction, so callers can add, remove or reorder entries. Duplicates are
    /// not blocked. If two indices ever returned equal strings, IndexOf would find only the first.
    /// </summary>
    internal class ProductInfoList : System.Collections.Generic.List<string>
    {
        
        /// <summary>
        /// Each new instance calls every ProductInfoKeys getter once and stores the strings. The
        /// list is a snapshot: it does not change if the table later returns different values. The
        /// 19 Add calls give indices 0 to 18 in the order written here.
        /// </summary>
        internal ProductInfoList() {
            this.Add(Licensing5.LicensingKeys.ProductInfoKeys.Name);
            this.Add(Licensing5.LicensingKeys.ProductInfoKeys.Version);
            this.Add(Licensing5.LicensingKeys.ProductInfoKeys.Type);
            this.Add(Licensing5.LicensingKeys.ProductInfoKeys.Users);
            this.Add(Licensing5.LicensingKeys.ProductInfoKeys.Days);
            this.Add(Licensing5.LicensingKeys.ProductInfoKeys.Date);
            this.Add(Licensing5.LicensingKeys.ProductInfoKeys.FP);
            this.Add(Licensing5.LicensingKeys.ProductInfoKeys.FPS);
            this.Add(Licensing5.LicensingKeys.ProductInfoKeys.SN);
            // ProductCode is a method, so it is called here with parentheses. Leaving them out
            // would be a method group, which does not match the string parameter of Add.
            this.Add(Licensing5.LicensingKeys.ProductInfoKeys.ProductCode());
            this.Add(Licensing5.LicensingKeys.ProductInfoKeys.Products);
            this.Add(Licensing5.LicensingKeys.ProductInfoKeys.LN);
            this.Add(Licensing5.LicensingKeys.ProductInfoKeys.RT);
            this.Add(Licensing5.LicensingKeys.ProductInfoKeys.ProductKey());
            // Co goes in at index 14, after ProductKey at 13. This matches the declaration order,
            // so only the Edition/Language swap below departs from it.
            this.Add(Licensing5.LicensingKeys.ProductInfoKeys.Co);
            // Edition is added at index 15 and Language at 16, the reverse of their declaration
            // order in ProductInfoKeys. Build and Region then fill 17 and 18.
            this.Add(Licensing5.LicensingKeys.ProductInfoKeys.ProductEdition());
            this.Add(Licensing5.LicensingKeys.ProductInfoKeys.ProductLanguage());
            this.Add(Licensing5.LicensingKeys.ProductInfoKeys.ProductBuild());
            this.Add(Licensing5.LicensingKeys.ProductInfoKeys.ProductRegion());
        }
    }
}

namespace Columns2
{
    using Licensing5;
    using Columns2;
    using Lists;
    
    
    /// <summary>
    /// Column header names for the report tables. Three of them share an index with
    /// LicensingKeys.ModuleKeys, and the rest use their own indices.
    /// </summary>
    internal class ColumnNames
    {
        
        internal static string Name {
            get {
                return ResourceStrings.StringTable.GetString(1200);
            }
        }
        
        /// <summary>
        /// MV, SV and ID (indices 3870, 3878 and 3886) are the same lookups as ModuleKeys.MV, SV
        /// and ID. A column header and its module key therefore always read as the same text.
        /// </summary>
        internal static string MV {
            get {
                return ResourceStrings.StringTable.GetString(3870);
            }
        }
        
        internal static string SV {
            get {
                return ResourceStrings.StringTable.GetString(3878);
            }
        }
        
        internal static string ID {
            get {
                return ResourceStrings.StringTable.GetString(3886);
            }
        }
        
        /// <summary>
        /// Type, Users and Date use indices 3894, 3906 and 3918. These are not the indices of the
        /// ProductInfoKeys members with the same names, so the column headers are separate strings
        /// from those keys.
        /// </summary>
        internal static string Type {
            get {
                return ResourceStrings.StringTable.GetString(3894);
            }
        }
        
        internal static string Users {
            get {
                return ResourceStrings.StringTable.GetString(3906);
            }
        }
        
        internal static string Date {
            get {
                return ResourceStrings.StringTable.GetString(3918);
            }
        }
        
        internal static string Avail {
            get {
                return ResourceStrings.StringTable.GetString(3930);
            }
        }
        
        /// <summary>
        /// The last column name. Avail and Upd, at 3930 and 3944, have no member of the same name
        /// in LicensingKeys.
        /// </summary>
        internal static string Upd {
            get {
                return ResourceStrings.StringTable.GetString(3944);
            }
        }
    }
}
