// Attribute names of the licence and configuration documents. The code names each attribute but
// not its text: every value is the member's own name.
namespace LicenceData.Attributes
{
    /// <summary>
    /// Renaming any member here also changes the attribute text. Documents written under the old
    /// name would then no longer match.
    /// </summary>
    internal static class AttributeNameTable
    {
        internal static string ActivateExpiredRents { get { return nameof(ActivateExpiredRents); } }
        internal static string Co { get { return nameof(Co); } }
        internal static string Desc { get { return nameof(Desc); } }
        internal static string Function { get { return nameof(Function); } }
        internal static string ProductState { get { return nameof(ProductState); } }
        internal static string React { get { return nameof(React); } }
        internal static string State { get { return nameof(State); } }
        internal static string TS { get { return nameof(TS); } }
        internal static string Text { get { return nameof(Text); } }
        internal static string UTC { get { return nameof(UTC); } }
        internal static string UpdDLDestName { get { return nameof(UpdDLDestName); } }
        internal static string UpdFileBlock { get { return nameof(UpdFileBlock); } }
        internal static string UpdFileOffset { get { return nameof(UpdFileOffset); } }
        internal static string Version { get { return nameof(Version); } }
        /// <summary>
        /// These three are methods rather than properties, but the returned text is still exactly
        /// the method name.
        /// </summary>
        internal static string XLIXgJSuH4() { return nameof(XLIXgJSuH4); }
        internal static string cKsXk0swlD() { return nameof(cKsXk0swlD); }
        internal static string kiVXn8GoEF() { return nameof(kiVXn8GoEF); }
    }

    /// <summary>
    /// Co here yields the same text as AttributeNameTable.Co, so both classes address one
    /// attribute.
    /// </summary>
    internal static class AttributeNames
    {
        internal static string Co { get { return nameof(Co); } }
        internal static string Date { get { return nameof(Date); } }
        internal static string Days { get { return nameof(Days); } }
        internal static string FP { get { return nameof(FP); } }
        internal static string FPS { get { return nameof(FPS); } }
        /// <summary>
        /// Members written as methods must be called with parentheses. Turning one into a property
        /// changes the call sites but not the text.
        /// </summary>
        internal static string GetActivationLimit() { return nameof(GetActivationLimit); }
        internal static string GetCommitment() { return nameof(GetCommitment); }
        internal static string GetDisplay() { return nameof(GetDisplay); }
        internal static string GetLabel() { return nameof(GetLabel); }
        internal static string GetLabel2() { return nameof(GetLabel2); }
        internal static string GetLicence() { return nameof(GetLicence); }
        internal static string GetLicenceLimit() { return nameof(GetLicenceLimit); }
        internal static string GetLimit() { return nameof(GetLimit); }
        internal static string GetNv() { return nameof(GetNv); }
        internal static string GetOfferLimit() { return nameof(GetOfferLimit); }
        internal static string GetR6() { return nameof(GetR6); }
        internal static string GetRentalPeriod() { return nameof(GetRentalPeriod); }
        internal static string GetStartDate() { return nameof(GetStartDate); }
        internal static string GetSubscriptionDate() { return nameof(GetSubscriptionDate); }
        internal static string GetSubscriptionDays() { return nameof(GetSubscriptionDays); }
        internal static string IdName() { return nameof(IdName); }
        internal static string LN { get { return nameof(LN); } }
        internal static string LfsXEscCaF() { return nameof(LfsXEscCaF); }
        internal static string Name { get { return nameof(Name); } }
        internal static string Products { get { return nameof(Products); } }
        internal static string RT { get { return nameof(RT); } }
        internal static string RangeName() { return nameof(RangeName); }
        internal static string Type { get { return nameof(Type); } }
        internal static string Users { get { return nameof(Users); } }
        internal static string ValueName() { return nameof(ValueName); }
    }

    /// <summary>
    /// Each value is a compile-time constant from nameof, so it never varies at run time and needs
    /// no lookup.
    /// </summary>
    internal static class AttributeNames2
    {
        internal static string CT { get { return nameof(CT); } }
        internal static string GRMXUeDHp5() { return nameof(GRMXUeDHp5); }
        internal static string MT { get { return nameof(MT); } }
    }

    /// <summary>
    /// ID, MV and SV return the same text as the like-named members of VersionAttributeNames, so
    /// either class finds the same attribute.
    /// </summary>
    internal static class Keys
    {
        internal static string ID { get { return nameof(ID); } }
        internal static string MV { get { return nameof(MV); } }
        internal static string SV { get { return nameof(SV); } }
    }

    internal static class VersionAttributeNames
    {
        /// <summary>
        /// The B-prefixed names are separate attributes: BID never matches ID.
        /// </summary>
        internal static string BID { get { return nameof(BID); } }
        internal static string BMV { get { return nameof(BMV); } }
        internal static string BSV { get { return nameof(BSV); } }
        internal static string ID { get { return nameof(ID); } }
        internal static string MV { get { return nameof(MV); } }
        internal static string SV { get { return nameof(SV); } }
    }

    /// <summary>
    /// ID and MV here also match Keys and VersionAttributeNames.
    /// </summary>
    internal static class iIsPt2HbI413S08is0n
    {
        internal static string ID { get { return nameof(ID); } }
        internal static string MV { get { return nameof(MV); } }
    }
}
