/*
 * Exposes a fixed set of named strings, each fetched from ResourceLookup.RVJCSRliqt by a constant
 * integer key every time it is read; nothing is cached in this class. Most members go through
 * ResolveString, which hands back the lookup result typed as object, and then cast it back to
 * string. A few members call the lookup directly, and both paths give the same string for the same
 * key. A static instance field backs IsUnset and Instance. Constructing the class runs
 * Startup.AppBootstrap.Initialize.
 */
namespace App.Licensing
{
    using Localization2;
    using System.Runtime.CompilerServices;

    internal class LicenceCatalog
    {
        /// <summary>
        /// Holds the object that Instance returns and IsUnset tests; because it is typed object,
        /// Instance has to cast it before returning it.
        /// </summary>
        private static object instance;

        /// <summary>
        /// Each Read...Text method does one lookup per call with a fixed key, so repeated calls ask
        /// for the same entry rather than reusing an earlier result.
        /// </summary>
        [SpecialName]
        internal static string ReadLicenceText()
        {
            return (string)ResolveString(4628);
        }

        /// <summary>
        /// Like the other properties, this getter has no backing field: every access performs a
        /// fresh lookup instead of returning a stored copy.
        /// </summary>
        internal static string Licences
        {
            get
            {
                return (string)ResolveString(4636);
            }
        }

        [SpecialName]
        internal static string ReadProductText()
        {
            return (string)ResolveString(4656);
        }

        [SpecialName]
        internal static string ReadReloadText()
        {
            return (string)ResolveString(4662);
        }

        /// <summary>
        /// Fingerprint and several other members call ResourceLookup.RVJCSRliqt directly instead of
        /// going through ResolveString, which skips the object round trip; the returned string is
        /// the same for a given key either way.
        /// </summary>
        internal static string Fingerprint
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(4670);
            }
        }

        internal static string Products
        {
            get
            {
                return (string)ResolveString(4678);
            }
        }

        /// <summary>
        /// Product's key lies outside the range the other members use; changing any key here
        /// changes which entry every caller of that member receives.
        /// </summary>
        internal static string Product
        {
            get
            {
                return (string)ResolveString(1522);
            }
        }

        internal static string SvcNetLicences
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(4698);
            }
        }

        internal static string UserData
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(4730);
            }
        }

        internal static string Updates
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(4750);
            }
        }

        internal static string ErrorMsgs
        {
            get
            {
                return (string)ResolveString(4768);
            }
        }

        internal static string InfoMsgs
        {
            get
            {
                return (string)ResolveString(4790);
            }
        }

        internal static string Msg
        {
            get
            {
                return (string)ResolveString(4810);
            }
        }

        internal static string InstProducts
        {
            get
            {
                return (string)ResolveString(4820);
            }
        }

        /// <summary>
        /// InstProducts, InstProducts32 and InstProducts64 each use their own key, so each returns
        /// its own entry even though the names are close.
        /// </summary>
        internal static string InstProducts32
        {
            get
            {
                return (string)ResolveString(4848);
            }
        }

        internal static string InstProducts64
        {
            get
            {
                return (string)ResolveString(4880);
            }
        }

        internal static string InstProd
        {
            get
            {
                return (string)ResolveString(4912);
            }
        }

        internal static string Times
        {
            get
            {
                return (string)ResolveString(4932);
            }
        }

        internal static string Signature
        {
            get
            {
                return (string)ResolveString(4946);
            }
        }

        internal static string FileTimes
        {
            get
            {
                return (string)ResolveString(4956);
            }
        }

        internal static string LnInfos
        {
            get
            {
                return (string)ResolveString(4964);
            }
        }

        internal static string LnInfo
        {
            get
            {
                return (string)ResolveString(4982);
            }
        }

        internal static string ServiceInterface
        {
            get
            {
                return (string)ResolveString(4998);
            }
        }

        internal static string UpdFile
        {
            get
            {
                return (string)ResolveString(5014);
            }
        }

        internal static string Keys
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(5032);
            }
        }

        internal static string Key
        {
            get
            {
                return (string)ResolveString(5044);
            }
        }

        internal static string Dongles
        {
            get
            {
                return (string)ResolveString(5054);
            }
        }

        internal static string Dongle
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(5072);
            }
        }

        internal static string WebLicences
        {
            get
            {
                return (string)ResolveString(5088);
            }
        }

        internal static string ProductFamilies
        {
            get
            {
                return (string)ResolveString(5114);
            }
        }

        internal static string ProductFamily
        {
            get
            {
                return (string)ResolveString(5148);
            }
        }

        internal static string SvrState
        {
            get
            {
                return (string)ResolveString(5178);
            }
        }

        internal static string Maintenance
        {
            get
            {
                return (string)ResolveString(5198);
            }
        }

        /// <summary>
        /// Only construction triggers Startup.AppBootstrap.Initialize from this class; reading the
        /// static members never calls it.
        /// </summary>
        public LicenceCatalog()
        {
            Startup.AppBootstrap.Initialize();
        }

        /// <summary>
        /// Wraps the lookup with an object return type; every caller here casts the result back to
        /// string, and a null result passes through that cast as null.
        /// </summary>
        internal static object ResolveString(int e)
        {
            return ResourceLookup.RVJCSRliqt(e);
        }

        /// <summary>
        /// True while instance is null; check this before calling Instance when a null result has
        /// to be avoided.
        /// </summary>
        internal static bool IsUnset()
        {
            return instance == null;
        }

        /// <summary>
        /// Casts the stored object to LicenceCatalog, returning null when nothing is stored and
        /// throwing InvalidCastException if the field holds some other type.
        /// </summary>
        internal static LicenceCatalog Instance()
        {
            return (LicenceCatalog)instance;
        }
    }
}
