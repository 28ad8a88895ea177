/*
 * Turns fixed integer keys into strings by passing each key to ResourceLookup.RVJCSRliqt, and
 * exposes each result as a static property or parameterless method so callers never handle the raw
 * number. Some members go through LoadValue, which returns the lookup result typed as object for
 * the caller to cast back to string. Others call RVJCSRliqt directly and return its result as it
 * comes. The class keeps no fields and caches nothing, and no call order is needed: every access
 * repeats the lookup for its own key.
 */
using System;
using Localization2;

namespace Constants
{
    /// <summary>
    /// Every member is static and no field exists, so an instance made through the public
    /// constructor offers nothing beyond what the type name already reaches.
    /// </summary>
    internal class LicenseStatus
    {
        /// <summary>
        /// Nothing to initialise, because the class has no fields.
        /// </summary>
        public LicenseStatus()
        {
        }

        #region Symbols
        /// <summary>
        /// Forwards the key unchanged and widens the result to object, so each caller casts it back
        /// with (string). When RVJCSRliqt returns a string, the cast hands back that same string. A
        /// null result passes through both steps as null instead of throwing.
        /// </summary>
        internal static object LoadValue(int e)
        {
            return ResourceLookup.RVJCSRliqt(e);
        }

        /// <summary>
        /// Key 620 goes through LoadValue. The method stores nothing, so each call repeats the
        /// lookup.
        /// </summary>
        internal static string ReadPrimaryEntry()
        {
            return (string)LoadValue(620);
        }

        /// <summary>
        /// Name, like every property in this class, is get-only and evaluated on each read: reading
        /// it twice calls LoadValue(628) twice, and each read gets whatever the lookup returns at
        /// that moment.
        /// </summary>
        internal static string Name
        {
            get
            {
                return (string)LoadValue(628);
            }
        }

        /// <summary>
        /// Calls RVJCSRliqt directly instead of LoadValue, so the result for key 284 skips the
        /// object round trip. With the same key, either path asks the lookup for the same entry.
        /// </summary>
        internal static string ReadSecondaryEntry()
        {
            return ResourceLookup.RVJCSRliqt(284);
        }

        /// <summary>
        /// The members from here through FctGetDongles read keys rising from 5926 to 6844, one
        /// lookup per read. For example, FctGetNetCfg reads 5926 and FctSetNetCfg reads 5954.
        /// </summary>
        internal static string FctGetNetCfg
        {
            get
            {
                return (string)LoadValue(5926);
            }
        }

        internal static string FctSetNetCfg
        {
            get
            {
                return (string)LoadValue(5954);
            }
        }

        internal static string FctDelNetUser
        {
            get
            {
                return (string)LoadValue(5982);
            }
        }

        /// <summary>
        /// UpdateLicense does not follow the Fct naming but uses the same pattern, reading key 6012
        /// through LoadValue.
        /// </summary>
        internal static string UpdateLicense
        {
            get
            {
                return (string)LoadValue(6012);
            }
        }

        internal static string FctGetLic
        {
            get
            {
                return (string)LoadValue(6034);
            }
        }

        internal static string FctGetProdLic
        {
            get
            {
                return (string)LoadValue(6056);
            }
        }

        internal static string FctGetLicKeys
        {
            get
            {
                return (string)LoadValue(6086);
            }
        }

        /// <summary>
        /// Reads key 6116 with a direct call. Only the integer literal selects the entry, so
        /// renaming or reordering these properties never changes what they return.
        /// </summary>
        internal static string FctGetLicForActCheck
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(6116);
            }
        }

        internal static string FctGetProdForActCheck
        {
            get
            {
                return (string)LoadValue(6160);
            }
        }

        internal static string FctReqWebLic
        {
            get
            {
                return (string)LoadValue(6206);
            }
        }

        /// <summary>
        /// Key 6234 is read directly, as FctGetLicForActCheck does, so any change made inside
        /// LoadValue would not reach this getter.
        /// </summary>
        internal static string FctReqWebProd
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(6234);
            }
        }

        internal static string FctReqWebDeacLic
        {
            get
            {
                return (string)LoadValue(6264);
            }
        }

        internal static string FctReqWebTS
        {
            get
            {
                return (string)LoadValue(6300);
            }
        }

        internal static string FctReqWebUpdates
        {
            get
            {
                return (string)LoadValue(6326);
            }
        }

        /// <summary>
        /// Key 6362 is another direct call that bypasses LoadValue.
        /// </summary>
        internal static string FctReqWebDLUpdate
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(6362);
            }
        }

        internal static string FctReqWebCustLicInfo
        {
            get
            {
                return (string)LoadValue(6400);
            }
        }

        internal static string FctReqWebCustReports
        {
            get
            {
                return (string)LoadValue(6444);
            }
        }

        /// <summary>
        /// FetchFingerprint (6488) and CompareFingerprint (6508) lie between Fct members in key
        /// order and are read the same way.
        /// </summary>
        internal static string FetchFingerprint
        {
            get
            {
                return (string)LoadValue(6488);
            }
        }

        internal static string CompareFingerprint
        {
            get
            {
                return (string)LoadValue(6508);
            }
        }

        /// <summary>
        /// Key 6528 is read directly. WMIstate further down is a separate lookup on key 7722, so
        /// the two never share a value through this class.
        /// </summary>
        internal static string FctWMIstate
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(6528);
            }
        }

        internal static string FctInstProd
        {
            get
            {
                return (string)LoadValue(6554);
            }
        }

        internal static string FctInstProdAndSP
        {
            get
            {
                return (string)LoadValue(6580);
            }
        }

        /// <summary>
        /// The 32 and 64 variants read their own keys, 6616 and 6656, instead of deriving anything
        /// from FctInstProdAndSP at 6580.
        /// </summary>
        internal static string FctInstProdAndSP32
        {
            get
            {
                return (string)LoadValue(6616);
            }
        }

        internal static string FctInstProdAndSP64
        {
            get
            {
                return (string)LoadValue(6656);
            }
        }

        internal static string FctWellKnownProducts
        {
            get
            {
                return (string)LoadValue(6696);
            }
        }

        internal static string FctDelDeactLic
        {
            get
            {
                return (string)LoadValue(6740);
            }
        }

        internal static string FctGetNetSvcLic
        {
            get
            {
                return (string)LoadValue(6772);
            }
        }

        internal static string FctGetNetLicState
        {
            get
            {
                return (string)LoadValue(6806);
            }
        }

        internal static string FctGetDongles
        {
            get
            {
                return (string)LoadValue(6844);
            }
        }

        /// <summary>
        /// Method and property forms behave alike. ReadTertiaryEntry() looks up key 482 anew on
        /// each call, just as a getter does.
        /// </summary>
        internal static string ReadTertiaryEntry()
        {
            return (string)LoadValue(482);
        }

        /// <summary>
        /// Key 6874 is read with a direct call.
        /// </summary>
        internal static string ReadSerialKey()
        {
            return ResourceLookup.RVJCSRliqt(6874);
        }

        /// <summary>
        /// Member order does not follow key order: 276 comes after 482 and 6874 and before 396, so
        /// a key cannot be inferred from its neighbours.
        /// </summary>
        internal static string ReadActivationToken()
        {
            return (string)LoadValue(276);
        }

        internal static string ReadMachineCode()
        {
            return (string)LoadValue(396);
        }

        /// <summary>
        /// Key 448 is read directly. The methods around it that use LoadValue sit on nearby keys
        /// 404, 410 and 416.
        /// </summary>
        internal static string ReadOrderNumber()
        {
            return ResourceLookup.RVJCSRliqt(448);
        }

        internal static string ReadTrialFlag()
        {
            return (string)LoadValue(404);
        }

        internal static string ReadRegistrationId()
        {
            return (string)LoadValue(410);
        }

        /// <summary>
        /// Key 6884 is read with a direct call.
        /// </summary>
        internal static string ReadExtraEntry()
        {
            return ResourceLookup.RVJCSRliqt(6884);
        }

        internal static string ReadExpiryStamp()
        {
            return (string)LoadValue(416);
        }

        internal static string ReadVendorCode()
        {
            return (string)LoadValue(424);
        }

        /// <summary>
        /// Key 432 is read directly, between the LoadValue reads of 424 and 634.
        /// </summary>
        internal static string ReadUpgradeCode()
        {
            return ResourceLookup.RVJCSRliqt(432);
        }

        internal static string ReadBuildStamp()
        {
            return (string)LoadValue(634);
        }

        internal static string ReadHostLabel()
        {
            return (string)LoadValue(6894);
        }

        /// <summary>
        /// ReadRegionCode (6906) follows ReadHostLabel (6894). Both go through LoadValue.
        /// </summary>
        internal static string ReadRegionCode()
        {
            return (string)LoadValue(6906);
        }

        internal static string ReadChannelTag()
        {
            return (string)LoadValue(344);
        }

        /// <summary>
        /// ReadAuxiliaryEntry (6916) and ReadLeaseTerm (6926) both skip LoadValue.
        /// </summary>
        internal static string ReadAuxiliaryEntry()
        {
            return ResourceLookup.RVJCSRliqt(6916);
        }

        internal static string ReadLeaseTerm()
        {
            return ResourceLookup.RVJCSRliqt(6926);
        }

        /// <summary>
        /// LDel and the properties that extend its name read keys 6946 to 7024. Of these, only
        /// LDelPID calls RVJCSRliqt directly.
        /// </summary>
        internal static string LDel
        {
            get
            {
                return (string)LoadValue(6946);
            }
        }

        internal static string LDelPID
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(6958);
            }
        }

        internal static string LDelIP
        {
            get
            {
                return (string)LoadValue(6976);
            }
        }

        internal static string LDelID
        {
            get
            {
                return (string)LoadValue(6992);
            }
        }

        internal static string LDelMV
        {
            get
            {
                return (string)LoadValue(7008);
            }
        }

        internal static string LDelSV
        {
            get
            {
                return (string)LoadValue(7024);
            }
        }

        /// <summary>
        /// These server members return only the looked-up text. Nothing here parses or validates
        /// it, so any conversion to a number or flag is left to the caller.
        /// </summary>
        internal static string ServerIp
        {
            get
            {
                return (string)LoadValue(7040);
            }
        }

        internal static string SvrPort
        {
            get
            {
                return (string)LoadValue(7054);
            }
        }

        internal static string ServerEnabled
        {
            get
            {
                return (string)LoadValue(7072);
            }
        }

        internal static string SvrIpVersion
        {
            get
            {
                return (string)LoadValue(7088);
            }
        }

        /// <summary>
        /// SvrAccessState (7116), ProxyUse (7148) and ProxyPort (7168) bypass LoadValue. The
        /// remaining proxy properties use it.
        /// </summary>
        internal static string SvrAccessState
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(7116);
            }
        }

        internal static string ProxyUse
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(7148);
            }
        }

        internal static string ProxyPort
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(7168);
            }
        }

        internal static string ProxyAddress
        {
            get
            {
                return (string)LoadValue(7190);
            }
        }

        internal static string ProxyAuth
        {
            get
            {
                return (string)LoadValue(7218);
            }
        }

        internal static string ProxyUserName
        {
            get
            {
                return (string)LoadValue(7240);
            }
        }

        /// <summary>
        /// Returns whatever the lookup yields for 7270, with no transformation applied in this
        /// class.
        /// </summary>
        internal static string ProxyUserPwd
        {
            get
            {
                return (string)LoadValue(7270);
            }
        }

        internal static string WebServiceName
        {
            get
            {
                return (string)LoadValue(7298);
            }
        }

        /// <summary>
        /// SecProtocol (7330) and SysSecProtocol (7356) are independent lookups. Neither falls back
        /// to the other.
        /// </summary>
        internal static string SecProtocol
        {
            get
            {
                return (string)LoadValue(7330);
            }
        }

        internal static string SysSecProtocol
        {
            get
            {
                return (string)LoadValue(7356);
            }
        }

        /// <summary>
        /// Local, Net and Demo read 7388, 7402 and 7412. Error follows at 7424 and, like Demo,
        /// calls RVJCSRliqt directly.
        /// </summary>
        internal static string Local
        {
            get
            {
                return (string)LoadValue(7388);
            }
        }

        internal static string Net
        {
            get
            {
                return (string)LoadValue(7402);
            }
        }

        internal static string Demo
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(7412);
            }
        }

        internal static string Error
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(7424);
            }
        }

        /// <summary>
        /// From LicenseText to UpdateStatus the keys mix low values (1548, 1556, 1598), a mid-range
        /// run (4656, 5858 to 5916) and a few above 7400, so a member's position gives no hint of
        /// its key.
        /// </summary>
        internal static string LicenseText
        {
            get
            {
                return (string)LoadValue(4656);
            }
        }

        internal static string ProductId
        {
            get
            {
                return (string)LoadValue(5858);
            }
        }

        internal static string MajorVersion
        {
            get
            {
                return (string)LoadValue(1548);
            }
        }

        internal static string SubVersion
        {
            get
            {
                return (string)LoadValue(1556);
            }
        }

        /// <summary>
        /// Inside this class the simple name Type resolves to this property before System.Type from
        /// the using directive, so code here that needs the reflection type must write System.Type.
        /// </summary>
        internal static string Type
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(5866);
            }
        }

        internal static string User
        {
            get
            {
                return (string)LoadValue(5878);
            }
        }

        /// <summary>
        /// LicUsers (7438) and EffUsers (7458) return text. Any counting or comparison between them
        /// needs conversion by the caller.
        /// </summary>
        internal static string LicUsers
        {
            get
            {
                return (string)LoadValue(7438);
            }
        }

        internal static string EffUsers
        {
            get
            {
                return (string)LoadValue(7458);
            }
        }

        internal static string Date
        {
            get
            {
                return (string)LoadValue(5890);
            }
        }

        internal static string Days
        {
            get
            {
                return (string)LoadValue(1598);
            }
        }

        internal static string Avail
        {
            get
            {
                return (string)LoadValue(5902);
            }
        }

        /// <summary>
        /// DaysRem reads 7478 and returns a string, not a number.
        /// </summary>
        internal static string DaysRem
        {
            get
            {
                return (string)LoadValue(7478);
            }
        }

        internal static string UpdateStatus
        {
            get
            {
                return (string)LoadValue(5916);
            }
        }

        internal static string Msg
        {
            get
            {
                return (string)LoadValue(4810);
            }
        }

        /// <summary>
        /// BuildId, BuildMajorVersion and BuildSubVersion read 7496 to 7516. These are separate
        /// from MajorVersion (1548) and SubVersion (1556), so the two sets of version values are
        /// never tied together here.
        /// </summary>
        internal static string BuildId
        {
            get
            {
                return (string)LoadValue(7496);
            }
        }

        internal static string BuildMajorVersion
        {
            get
            {
                return (string)LoadValue(7506);
            }
        }

        internal static string BuildSubVersion
        {
            get
            {
                return (string)LoadValue(7516);
            }
        }

        internal static string LicenseName
        {
            get
            {
                return (string)LoadValue(7526);
            }
        }

        internal static string RuntimeType
        {
            get
            {
                return (string)LoadValue(7534);
            }
        }

        /// <summary>
        /// ErrFlag returns the text for 7542. Interpreting it as a flag is up to the caller.
        /// </summary>
        internal static string ErrFlag
        {
            get
            {
                return (string)LoadValue(7542);
            }
        }

        /// <summary>
        /// Company reads 7560 directly.
        /// </summary>
        internal static string Company
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(7560);
            }
        }

        /// <summary>
        /// ReadAuditLog calls RVJCSRliqt directly with 7568.
        /// </summary>
        internal static string ReadAuditLog()
        {
            return ResourceLookup.RVJCSRliqt(7568);
        }

        internal static string ReadSignatureBlock()
        {
            return (string)LoadValue(7592);
        }

        /// <summary>
        /// React reads 7612 through LoadValue.
        /// </summary>
        internal static string React
        {
            get
            {
                return (string)LoadValue(7612);
            }
        }

        /// <summary>
        /// PcName drops to key 3106, between 7612 and 7626.
        /// </summary>
        internal static string PcName
        {
            get
            {
                return (string)LoadValue(3106);
            }
        }

        internal static string ReadFeatureMask()
        {
            return (string)LoadValue(7626);
        }

        /// <summary>
        /// ReadTierLevel reads 7650 directly.
        /// </summary>
        internal static string ReadTierLevel()
        {
            return ResourceLookup.RVJCSRliqt(7650);
        }

        internal static string ReadBundleName()
        {
            return (string)LoadValue(7660);
        }

        /// <summary>
        /// Product reads 1522, one of the lowest keys in this class.
        /// </summary>
        internal static string Product
        {
            get
            {
                return (string)LoadValue(1522);
            }
        }

        internal static string ReadOwnerAlias()
        {
            return (string)LoadValue(7668);
        }

        /// <summary>
        /// ReadPortalUrl (442) and ReadMirrorHost (386) use low keys near those of the Read methods
        /// higher up.
        /// </summary>
        internal static string ReadPortalUrl()
        {
            return (string)LoadValue(442);
        }

        internal static string ReadMirrorHost()
        {
            return (string)LoadValue(386);
        }

        /// <summary>
        /// Fingerprint (7676) and FPS (7684) both call RVJCSRliqt directly. Their keys differ from
        /// those of FetchFingerprint and CompareFingerprint.
        /// </summary>
        internal static string Fingerprint
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(7676);
            }
        }

        internal static string FPS
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(7684);
            }
        }

        /// <summary>
        /// ReadCacheKey reads 7694 directly.
        /// </summary>
        internal static string ReadCacheKey()
        {
            return ResourceLookup.RVJCSRliqt(7694);
        }

        internal static string ReadPayloadSize()
        {
            return (string)LoadValue(7712);
        }

        internal static string ReadStateEntry()
        {
            return (string)LoadValue(492);
        }

        /// <summary>
        /// WMIstate (7722) and WMIstateMsg (7742) are looked up separately.
        /// </summary>
        internal static string WMIstate
        {
            get
            {
                return (string)LoadValue(7722);
            }
        }

        internal static string WMIstateMsg
        {
            get
            {
                return (string)LoadValue(7742);
            }
        }

        /// <summary>
        /// Licensed reads 7768 directly.
        /// </summary>
        internal static string Licensed
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(7768);
            }
        }

        internal static string ServicePack
        {
            get
            {
                return (string)LoadValue(7788);
            }
        }

        /// <summary>
        /// ReleaseVersion (7796) and Version (7828) are separate lookups. Version calls RVJCSRliqt
        /// directly.
        /// </summary>
        internal static string ReleaseVersion
        {
            get
            {
                return (string)LoadValue(7796);
            }
        }

        internal static string TypeID
        {
            get
            {
                return (string)LoadValue(7804);
            }
        }

        internal static string ReleaseDate
        {
            get
            {
                return (string)LoadValue(7820);
            }
        }

        internal static string Version
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(7828);
            }
        }

        /// <summary>
        /// ReadRetryCount returns text for 7834. Any numeric use needs parsing by the caller.
        /// </summary>
        internal static string ReadRetryCount()
        {
            return (string)LoadValue(7834);
        }

        /// <summary>
        /// ReadNoticeText reads 7840 directly.
        /// </summary>
        internal static string ReadNoticeText()
        {
            return ResourceLookup.RVJCSRliqt(7840);
        }

        internal static string ReadBackupSlot()
        {
            return (string)LoadValue(7846);
        }

        internal static string ReadDeviceHandle()
        {
            return (string)LoadValue(7854);
        }

        internal static string ReadGraceWindow()
        {
            return (string)LoadValue(7872);
        }

        /// <summary>
        /// The PerProcessor members, PPRef and PPUpds read keys 7888 to 7958. PerProcessorCount
        /// (7900) and PerProcessorLimit (7918) call RVJCSRliqt directly, and the rest go through
        /// LoadValue.
        /// </summary>
        internal static string PerProcessorClientLimit
        {
            get
            {
                return (string)LoadValue(7888);
            }
        }

        internal static string PerProcessorCount
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(7900);
            }
        }

        internal static string PerProcessorPolicy
        {
            get
            {
                return (string)LoadValue(7910);
            }
        }

        internal static string PerProcessorLimit
        {
            get
            {
                return ResourceLookup.RVJCSRliqt(7918);
            }
        }

        internal static string PPRef
        {
            get
            {
                return (string)LoadValue(7928);
            }
        }

        internal static string PerProcessorBasic
        {
            get
            {
                return (string)LoadValue(7942);
            }
        }

        internal static string PPUpds
        {
            get
            {
                return (string)LoadValue(7958);
            }
        }

        /// <summary>
        /// Family, SubFamily and Edition (7974, 7990, 8012) each do their own lookup, and none is
        /// built from another.
        /// </summary>
        internal static string Family
        {
            get
            {
                return (string)LoadValue(7974);
            }
        }

        internal static string SubFamily
        {
            get
            {
                return (string)LoadValue(7990);
            }
        }

        internal static string Edition
        {
            get
            {
                return (string)LoadValue(8012);
            }
        }

        /// <summary>
        /// Reads 8030, the highest key in the class. Like every member here, it returns the
        /// lookup's string without checking it.
        /// </summary>
        internal static string ReadCheckSum()
        {
            return (string)LoadValue(8030);
        }
        #endregion
    }
}
