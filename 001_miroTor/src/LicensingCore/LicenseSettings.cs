using System;

namespace LicensingCore
{
    /// <summary>
    /// Every member returns a fixed literal, so callers get the same interned string each time. The
    /// values are wire or storage keys shared with other components, so the text matters, not the
    /// member name. The names the source lost (blank ResourceTextNN and the function node) are
    /// talveNia's LicenseStatus entries at the same place in its table.
    /// </summary>
    class LicenseSettings
    {
        static public string ResourceText01() { return ResourceStrings.StringTable.GetString(41380); }
        /// <summary>
        /// Library name the Fct* entry point names below are resolved against; renaming either side
        /// breaks the lookup.
        /// </summary>
        static public string Name { get { return "License.dll"; } }
        /// <summary>
        /// Name of the function element under the root, whose Name attribute carries the Fct
        /// value. The other names are the ones the callers use for it.
        /// </summary>
        static public string EndPoint() { return Constants.LicenseStatus.ReadSecondaryEntry(); }
        static public string GetRequestNodeName() { return EndPoint(); }
        static public string GetResponsePath() { return EndPoint(); }
        static public string GetResponseXPath() { return EndPoint(); }
        static public string GetFunctionTag() { return EndPoint(); }
        static public string ResponseNodePath() { return EndPoint(); }
        static public string ResourceText02() { return ""; }
        /// <summary>
        /// Fct* values are function names passed as strings, so they must match the exported names
        /// exactly, including case.
        /// </summary>
        static public string FctGetNetCfg { get { return "GetNetCfg"; } }      // Get Net parameters
        static public string FctSetNetCfg { get { return "SetNetCfg"; } }      // Set Net parameters
        static public string FctDelNetUser { get { return "DelNetUser"; } }     // Delete estimation user
        static public string FctUpdLic { get { return "UpdLic"; } }          // Update license
        static public string FctGetLic { get { return "GetLic"; } }          // Get License info
        static public string FctGetProdLic { get { return "GetProdLic"; } }      // Get License info for a given PP version complete with name and family
        static public string FctGetLicKeys { get { return "GetLicKeys"; } }      // Get ProdLic table keys
        /// <summary>
        /// Returns the same kind of data as GetLic but scoped to one estimation time; keep its name
        /// distinct from GetLic.
        /// </summary>
        static public string FctGetLicForActCheck { get { return "GetLicForActCheck"; } } // Get License info for an Estimation Time
        static public string FctGetProdForActCheck { get { return "GetProdForActCheck"; } } // Get career parameters for an Estimation Time
        static public string FctReqWebLic { get { return "ReqWebLic"; } }       // Request a license from the license server
        static public string FctReqWebProd { get { return "ReqWebProd"; } }      // Request a license from the license server (returns the pack too)       
        static public string FctReqWebDeacLic { get { return "ReqWebDeacLic"; } }   // Deactivate a license
        static public string FctReqWebTS { get { return "ReqWebTS"; } }
        static public string FctReqWebUpdates { get { return "ReqWebUpdates"; } }   // List of possible updates
        static public string FctReqWebDLUpdate { get { return "ReqWebDLUpdate"; } }  // Obtain an update
        static public string FctReqWebCustLicInfo { get { return "ReqWebCustLicInfo"; } }
        static public string FctReqWebCustReports { get { return "ReqWebCustReports"; } }
        static public string FctGetFP { get { return "GetFP"; } }            // Get the fingerprint
        static public string FctCmpFP { get { return "CmpFP"; } }            // Compare two fingerprints
        static public string FctWMIstate { get { return "WMIstate"; } }        // Get the WMI service state
        static public string FctInstProd { get { return "InstProd"; } }        // Install a product / license
        static public string FctInstProdAndSP { get { return "InstProdAndSP"; } }    // Install a product / license / service pack
        /// <summary>
        /// The x86 and x64 variants differ from InstProdAndSP only by a suffix; callers choose one
        /// by architecture.
        /// </summary>
        static public string FctInstProdAndSP32 { get { return "InstProdAndSP32"; } }  // Install a product / license / service pack (x86)
        static public string FctInstProdAndSP64 { get { return "InstProdAndSP64"; } } // Install a product / license / service pack (x64)
        /// <summary>
        /// WellKnownProducts is also used as a key name, so it has no comment here.
        /// </summary>
        static public string FctWellKnownProducts { get { return "WellKnownProducts"; } }
        static public string FctDelDeactLic { get { return "DelDeactLic"; } } // Delete deactivated license
        static public string FctGetNetSvcLic { get { return "GetNetSvcLic"; } }   // Get network service licensing parameters
        static public string FctGetNetLicState { get { return "GetNetLicState"; } } // Get Network license state
        static public string FctGetDongles { get { return "GetDongles"; } }      // Get all the attached dongles (all types)
        static public string ResourceText03() { return ""; }
        /// <summary>
        /// The provider part of a connection string that selects SQLite as the data store.
        /// </summary>
        static public string ResourceText04() { return "provider=System.Data.SQLite"; }
        static public string ResourceText05() { return ""; }
        static public string ResourceText06() { return ""; }
        /// <summary>
        /// Provider invariant name for SQL Server, the alternative to the SQLite provider above.
        /// </summary>
        static public string ResourceText07() { return "System.Data.SqlClient"; }
        static public string ResourceText08() { return ""; }
        static public string ResourceText09() { return "zalvero"; }
        static public string ResourceText10() { return Constants.LicenseStatus.ReadExtraEntry(); }
        static public string ResourceText11() { return ""; }
        static public string ResourceText12() { return ""; }
        static public string ResourceText13() { return ""; }
        static public string ResourceText14() { return ""; }
        static public string ResourceText15() { return ""; }
        static public string ResourceText16() { return ""; }
        static public string ResourceText17() { return ""; }
        static public string ResourceText18() { return ""; }
        static public string ResourceText19() { return Constants.LicenseStatus.ReadLeaseTerm(); }
        /// <summary>
        /// Log field tags. PID, IP, ID, MV and SV reuse the same text as the user-manager keys
        /// below, so a parser keyed on one set also matches the other.
        /// </summary>
        static public string LDel { get { return "LDel"; } } // Log delimiter
        static public string LDelPID { get { return "PID"; } } // Process ID
        static public string LDelIP { get { return "IP"; } }  // IP address
        static public string LDelID { get { return "ID"; } }  // Estimation type
        /// <summary>
        /// Versions are written without dots, so "2.1" becomes "21".
        /// </summary>
        static public string LDelMV { get { return "MV"; } }  // Major Version - no dots
        static public string LDelSV { get { return "SV"; } }  // Service pack - no dots

        static public string SvrIP { get { return "SvrIP"; } }
        static public string SvrPort { get { return "SvrPort"; } }        // Communication port
        /// <summary>
        /// Stored as the text "1" or "0", not as a boolean.
        /// </summary>
        static public string SvrEna { get { return "SvrEna"; } }         // 1 / 0 (online server / offline)
        /// <summary>
        /// Holds an address-family name, so the stored text must parse as one of those two family
        /// names.
        /// </summary>
        static public string SvrIpVersion { get { return "SvrIpVersion"; } } // Inter network or InterNetworkV6
        /// <summary>
        /// Single-letter codes; any other letter falls outside the three documented states.
        /// </summary>
        static public string SvrAccessState { get { return "SvrAccessState"; } } // S (Standard) / R (Reinforced) / F (Fail)
        static public string ProxyUse { get { return "Use"; } }
        static public string ProxyPort { get { return "Port"; } }
        static public string ProxyAddress { get { return "Address"; } }
        static public string ProxyAuth { get { return "Auth"; } }
        static public string ProxyUserName { get { return "Usr"; } }
        /// <summary>
        /// Only the key name lives here; the stored value is expected to be already encrypted.
        /// </summary>
        static public string ProxyUserPwd { get { return "Pwd"; } }  // Password encrypted (at rest)
        /// <summary>
        /// Host name of the licensing web service. All ReqWeb* calls depend on it, so changing it
        /// redirects every license request.
        /// </summary>
        static public string WebServiceName { get { return "ws01.license-host.example"; } }
        static public string SecProtocol { get { return "SecProtocol"; } }
        static public string SysSecProtocol { get { return "SysSecProtocol"; } }

        // Access States
        static public string Local { get { return "Local"; } } // Use of local licenses
        /// <summary>
        /// The text is "Network", not "Net"; compare against this property rather than the member
        /// name.
        /// </summary>
        static public string Net { get { return "Network"; } } // Use of a network license
        static public string Demo { get { return "Demo"; } }   // Demo mode
        static public string Error { get { return "Error"; } }

        // Net users manager (UM=User Manager)
        static public string LicenseLevel { get { return "L"; } }
        /// <summary>
        /// Same text as LDelID, so a user-manager record and a log entry use one key for the
        /// product.
        /// </summary>
        static public string ProductId { get { return "ID"; } }
        static public string MajorVersion { get { return "MV"; } }   // Major version
        static public string SubVersion { get { return "SV"; } }   // Service pack level
        static public string Type { get { return "T"; } }     // Type (N=Network/M=Monoposte)
        static public string User { get { return "User"; } }  // User hashed
        /// <summary>
        /// Same text as the Licensed key further down; both names resolve to one key, so the two
        /// uses cannot be told apart by key alone.
        /// </summary>
        static public string LicUsers { get { return "Licensed"; } }  // Number of licensed users
        static public string EffUsers { get { return "Used"; } }   // Number of current users
        static public string Date { get { return "Date"; } }    // Last access date
        /// <summary>
        /// Counting days since the last run lets a clock set back be noticed in demo mode.
        /// </summary>
        static public string Days { get { return "Days"; } }     // For demo mode - number of days since last run (security)
        static public string Avail { get { return "Avail"; } }   // For demo mode - first day of availability
        static public string DaysRem { get { return "DaysRem"; } } // For demo mode - number of days remaining

        // WebServices Upd
        static public string Upd { get { return "Upd"; } } // Datum with the list of updates

        // WebServices Msg
        static public string Msg { get { return "Msg"; } }      // WebServices error (set in ReqWebs* functions error handling routines)
        /// <summary>
        /// The B_ prefix keeps build keys apart from MV and SV, which mean the installed version.
        /// </summary>
        static public string BuildId { get { return "B_ID"; } }     // These constants are used
        static public string BuildMajorVersion { get { return "B_MV"; } }     // for the reqweb functions
        static public string BuildSubVersion { get { return "B_SV"; } }     // data packs to the server
        static public string LicenseNumber { get { return "LN"; } }
        static public string RequestType { get { return "RT"; } }
        /// <summary>
        /// The text is "ErrCod", not "ErrFlag".
        /// </summary>
        static public string ErrFlag { get { return "ErrCod"; } } // Error flag
        static public string Company { get { return "Co"; } }
        static public string ResourceText20() { return "Get Corrupt Data Report"; }
        static public string ResourceText21() { return ""; }
        /// <summary>
        /// Full word rather than a short code, unlike its neighbours.
        /// </summary>
        static public string React { get { return "Reactivation"; } }
        static public string ProductCode { get { return "PC"; } }
        static public string ResourceText22() { return ""; }
        static public string ResourceText23() { return ""; }
        static public string ResourceText24() { return Constants.LicenseStatus.ReadBundleName(); }

        // Name to identify the license
        static public string Product { get { return "Product"; } }
        static public string ResourceText25() { return Constants.LicenseStatus.ReadOwnerAlias(); }
        static public string ResourceText26() { return ""; }
        static public string ResourceText27() { return ""; }
        // Fingerprint
        static public string Fingerprint { get { return "FP"; } }
        /// <summary>
        /// The text differs from Fingerprint by one letter; keep the two keys distinct.
        /// </summary>
        static public string FPS { get { return "FPS"; } }
        static public string ResourceText28() { return Constants.LicenseStatus.ReadCacheKey(); }
        static public string ResourceText29() { return Constants.LicenseStatus.ReadPayloadSize(); }
        static public string ResourceText30() { return ""; }
        // WMI STATE
        static public string WMIstate { get { return "WMIstate"; } }
        /// <summary>
        /// Same text as Msg, so a WMI state message and a web service error share one key in any
        /// common data pack.
        /// </summary>
        static public string WMIstateMsg { get { return "Msg"; } }

        // Licensed == "1" -> licensed on this pc, "0" unknown
        static public string Licensed { get { return "Licensed"; } }
        // Service pack
        static public string ServicePack { get { return "SP"; } }
        /// <summary>
        /// ServicePack and ReleaseVersion are separate keys; version parts are not packed into one
        /// field.
        /// </summary>
        static public string ReleaseVersion { get { return "RV"; } }
        // Type ID
        static public string TypeID { get { return "TypeID"; } }
        /// <summary>
        /// Shares no text with Date, which holds the last access date.
        /// </summary>
        static public string ReleaseDate { get { return "RD"; } }
        // Full Version Number
        static public string Version { get { return "Version"; } }
        static public string ResourceText31() { return "ERS"; }
        static public string ResourceText32() { return "gG"; }
        // Serial
        static public string SerialNumber { get { return "SN"; } }
        static public string ResourceText33() { return "Password"; }
        static public string ResourceText34() { return "Nonce"; }
        /// <summary>
        /// The PP* keys name distinct product paths. Their values must stay unique because they are
        /// told apart only by these codes.
        /// </summary>
        static public string ProductPathClient { get { return "PPCL"; } }
        static public string ProductPathCache { get { return "PPC"; } }
        static public string ProductPath { get { return "PP"; } }
        static public string ProductPathLocal { get { return "PPL"; } }
        static public string PPRef { get { return "PPRef"; } }
        static public string ProductPathBasics { get { return "PPBscs"; } }
        static public string PPUpds { get { return "PPUpds"; } }

        static public string Family { get { return "Family"; } }        // Product family
        static public string SubFamily { get { return "SubFamily"; } }   // Product sub-family
        /// <summary>
        /// One of Starter, New or Update.
        /// </summary>
        static public string Edition { get { return "Edition"; } }      // Starter, New or Update

        static public string ResourceText35() { return "Ax_Ret"; }
    }
}
