/*
 * Builds an ordered list of nineteen strings from LicenseInfo.LicenseDetails, one entry per
 * property or getter, after a bootstrap call has run. Static helpers return some of these values
 * as object, and the constructor casts them to string before adding them. A static Instance slot
 * with two accessors lets callers check for a shared report and fetch it.
 */
using System.Collections.Generic;
using Licensing;
using HostRuntime;

namespace Reporting
{
    /// <summary>
    /// Each entry's meaning comes only from its position, so inserting or reordering an Add call
    /// shifts every later index.
    /// </summary>
    internal class StatusReport : List<string>
    {
        internal static object Instance;

        internal StatusReport()
        {
            // Initialize runs before the first LicenseDetails read, so the Bootstrapper call has
            // finished by then.
            Initialize();
            Add(LicenseInfo.LicenseDetails.Name);
            // These (string) casts let null through but throw InvalidCastException if a getter
            // returns a boxed non-string value, such as an int.
            Add((string)GetVersion());
            Add(LicenseInfo.LicenseDetails.Type);
            Add((string)GetUsers());
            Add((string)GetDays());
            Add(LicenseInfo.LicenseDetails.Date);
            Add(LicenseInfo.LicenseDetails.FirstPayment);
            Add((string)GetFps());
            Add((string)GetSecondaryLabel());
            Add(LicenseInfo.LicenseDetails.GetLicenseOwner());
            Add((string)GetProducts());
            Add((string)GetNameLine());
            Add((string)GetRuntime());
            Add((string)GetStatusCode());
            Add((string)GetCompany());
            Add((string)GetRegion());
            Add((string)GetAuthor());
            Add(LicenseInfo.LicenseDetails.GetLicenseTier());
            Add((string)GetNote());
        }

        internal static void Initialize()
        {
            Bootstrapper.HcB1fiWzt5Scf();
        }

        internal static object GetVersion()
        {
            return LicenseInfo.LicenseDetails.Version;
        }

        internal static object GetUsers()
        {
            return LicenseInfo.LicenseDetails.Users;
        }

        internal static object GetDays()
        {
            return LicenseInfo.LicenseDetails.Days;
        }

        internal static object GetFps()
        {
            return LicenseInfo.LicenseDetails.FPS;
        }

        /// <summary>
        /// Returns GetLicenseKey() whatever the method name says; GetRegion, GetAuthor and GetNote
        /// likewise return the expiry, email and seats getters.
        /// </summary>
        internal static object GetSecondaryLabel()
        {
            return LicenseInfo.LicenseDetails.GetLicenseKey();
        }

        internal static object GetProducts()
        {
            return LicenseInfo.LicenseDetails.Products;
        }

        internal static object GetNameLine()
        {
            return LicenseInfo.LicenseDetails.LicenseName;
        }

        internal static object GetRuntime()
        {
            return LicenseInfo.LicenseDetails.RegistrationTime;
        }

        internal static object GetStatusCode()
        {
            return LicenseInfo.LicenseDetails.xGmxMKpbYF();
        }

        internal static object GetCompany()
        {
            return LicenseInfo.LicenseDetails.Company;
        }

        internal static object GetRegion()
        {
            return LicenseInfo.LicenseDetails.GetLicenseExpiry();
        }

        internal static object GetAuthor()
        {
            return LicenseInfo.LicenseDetails.GetLicenseEmail();
        }

        internal static object GetNote()
        {
            return LicenseInfo.LicenseDetails.GetLicenseSeats();
        }

        internal static bool HasNoInstance()
        {
            // The constructor does not set Instance, so building a report leaves this result
            // unchanged.
            return Instance == null;
        }

        internal static StatusReport GetInstance()
        {
            // This direct cast returns null when Instance is null and throws InvalidCastException
            // if Instance holds any other type.
            return (StatusReport)Instance;
        }
    }
}
