namespace LicensingContracts
{
  /// <summary>
  /// Every licence field is returned as a string, including dates, user counts and flags.
  /// </summary>
  internal interface ILicenseInfo
  {
    string GetLicenceKey();



    string GetProduct();



    string GetVersion();



    string GetEdition();

    string Licences { get; }


    string GetOwner();



    string GetCompany();



    string GetExpiryDate();



    string GetSerialNumber();



    string GetMachineId();



    string GetSupportEmail();



    string GetActivationCode();



    string GetRegion();



    string GetLicenceType();



    string GetMaxUsers();



    string GetFeatureFlags();



    string GetNotes();

    /// <summary>
    /// Only the key and the owner can be set through this contract.
    /// </summary>
    void SetLicenceKey(string value);



    void SetOwner(string value);

    /// <summary>
    /// The folder the program runs from.
    /// </summary>
    string GetInstallPath();

    /// <summary>
    /// Name of the program's own folder under the temp path; never empty.
    /// </summary>
    string RlMry714lXF();

    /// <summary>
    /// Folder of the licence server's statistics file.
    /// </summary>
    string XEcrywnGfBr();
  }
}
