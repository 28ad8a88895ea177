namespace LicenseUi
{
    using LicenceActivation;
    using miroTor;

    /// <summary>
    /// Licence request page (ReqLic): while the wizard sends the licence request it shows the
    /// server call and its status, as the product request page does for the product request.
    /// </summary>
    internal class LicenseInfoPage : App.StatusPages.ProductRequestPage
    {
        public LicenseInfoPage(LicenceActivator e) : base(e)
        {
        }

        public override PageType IsPage
        {
            get
            {
                return PageType.ReqLic;
            }
        }
    }
}
