// STAND-IN, not the product's code: miroTor's forms of the obfuscator's string lookups. They
// forward to the one stand-in, Localization2.ResourceLookup.GetString (HiddenStrings.cs), which
// returns the id as decimal digits. Compiled into miroTor only: talveNia's own code reads names
// such as Resources.ResourceStrings, which a namespace ResourceStrings there would hide.

namespace ResourceStrings
{
    internal static class StringTable
    {
        internal static string GetString(int id) => Localization2.ResourceLookup.GetString(id);
        internal static string Cjvtf0fWIq(int id) => GetString(id);
        internal static string Get(int id) => GetString(id);
        internal static string nnE0oHTT89(int id) => GetString(id);
    }
}

namespace XATXGGZh4g420rr7Xj7
{
    internal static class StringTable
    {
        internal static string GetString(int id) => ResourceStrings.StringTable.GetString(id);
    }
}

namespace zalveroCrypto
{
    internal sealed class zalveroCrypto
    {
        static readonly zalveroCrypto instance = new zalveroCrypto();
        internal static zalveroCrypto Instance() => instance;
        internal string Decrypt(int id) => ResourceStrings.StringTable.GetString(id);
    }
}
