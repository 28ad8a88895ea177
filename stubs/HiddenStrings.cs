// STAND-IN, not the product's code: the obfuscator's string lookups. The real tables hide the
// program's texts; this stand-in decodes nothing and returns the id it is given as decimal
// digits (GetString(140) returns "140"); a member without an id returns its own name. Every
// other lookup name forwards to Localization2.ResourceLookup.GetString. Compiled into talveNia;
// miroTor's forms (StringTable.cs beside this file) forward to it too.
using System.Globalization;

namespace Localization2
{
    internal static class ResourceLookup
    {
        internal static string GetString(int id) => id.ToString(CultureInfo.InvariantCulture);
        internal static string RVJCSRliqt(int id) => GetString(id);
        internal static string gheDKg0V85(int id) => GetString(id);
        internal static string GetDefaultTitle() => nameof(GetDefaultTitle);
        internal static string GetSuffix() => nameof(GetSuffix);
        internal static string GetFormatTemplate() => nameof(GetFormatTemplate);
        internal static string GetDefaultLabel() => nameof(GetDefaultLabel);
        internal static string GetFallbackLabel() => nameof(GetFallbackLabel);
    }
}

// The dispatcher's own lookups of hidden names, written as its helpers (the other helpers of
// this kind return the constants they stand for in AsyncInvoker.Settings.cs and .Requests.cs).
namespace App.Configuration2
{
    internal partial class AsyncInvoker
    {
        internal static object GetSessionStatus() => nameof(GetSessionStatus);
        internal static object GetSessionExpiry() => nameof(GetSessionExpiry);
        internal static object GetServiceInterface() => nameof(GetServiceInterface);
        internal static object GetNetLicences() => nameof(GetNetLicences);
        internal static object GetServerState() => nameof(GetServerState);
        internal static object GetProductCount() => nameof(GetProductCount);
        internal static object GetSessionToken() => nameof(GetSessionToken);
        internal static object GetSessionKey() => nameof(GetSessionKey);
        internal static object GetReportData() => nameof(GetReportData);
        internal static object GetQueryStatus() => nameof(GetQueryStatus);
        internal static object GetLicenceDays() => nameof(GetLicenceDays);
        internal static object GetLanguageName() => nameof(GetLanguageName);
    }
}

// The obfuscator's lookups of hidden whole numbers that two system-information replies
// carry; their values are hidden, and 0 stands in for each.
namespace Cache.Sync
{
    internal partial class EntrySynchronizer
    {
        internal static int ReadFlagB() => 0;
    }
}

namespace FlowStates
{
    internal partial class StateTracker
    {
        internal static int ResolveOffset() => 0;
    }
}

namespace uBmkBnHkmIGY0C86eGl
{
    internal static class ResourceLookup
    {
        internal static string GetString(int id) => Localization2.ResourceLookup.GetString(id);
        internal static string RVJCSRliqt(int id) => GetString(id);
    }
}

namespace TokenStore
{
    internal static class ResourceStrings
    {
        internal static string GetString(int id) => Localization2.ResourceLookup.GetString(id);
        internal static string llb1oBoAR7(int id) => GetString(id);
        internal static string Get(int id) => GetString(id);
    }
}

namespace Helpers2
{
    internal static class ResourceStrings
    {
        internal static string O4XpMVEqj3(int id) => Localization2.ResourceLookup.GetString(id);
    }
}

namespace talveNiaImpl.LiMaDataBaseAccess.LiMaWebClient
{
    internal static class ResourceStrings
    {
        internal static string GetString(int id) => Localization2.ResourceLookup.GetString(id);
    }
}

namespace TDvq93GPTurebwtdFj6
{
    internal static class ResourceStrings
    {
        internal static string QoWFCKUsRQ(int id) => Localization2.ResourceLookup.GetString(id);
    }
}

namespace RandomSource
{
    internal static class ResourceStrings
    {
        internal static string PrimaryMessage() => nameof(PrimaryMessage);
        internal static string SecondaryMessage() => nameof(SecondaryMessage);
        internal static string TertiaryMessage() => nameof(TertiaryMessage);
        internal static string QuaternaryMessage() => nameof(QuaternaryMessage);
    }
}

// The obfuscator's start-up hooks whose form does not fit Startup.AppBootstrap.Initialize:
// plain stand-ins that do nothing, like that hook.
namespace HostRuntime
{
    internal static class Bootstrapper
    {
        internal static void HcB1fiWzt5Scf() { }
    }
}

namespace Runtime3
{
    internal static class Bootstrap2
    {
        internal static void Xbm4NnKzK1UWI() { }
    }
}
