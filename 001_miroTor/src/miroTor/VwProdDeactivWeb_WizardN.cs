namespace miroTor
{
    using System;
    using System.Xml;
    using ExitControls;
    using Launcher;
    using LicenceActivation;
    using LicenseManager.DeactivationLicenses;
    using LicenseManager.DeactivationResults;

    /// <summary>
    /// Deactivation wizard. On this PC: information, product selection, the deactivation request
    /// (ReqWebDeacLic) and, once the server answered, the local removal (DelDeactLic), then the
    /// result. For another PC (extPcDeactivation) the licences come from that PC's deactivation
    /// file instead, and nothing is removed here.
    /// </summary>
    internal class VwProdDeactivWeb_WizardN : VwWizardN
    {
        protected LicenceActivator activation;

        internal VwProdDeactivWeb_WizardN(View idView, bool extPcDeactivation, IExitControls _IExit)
            : base(idView, _IExit)
        {
            activation = new LicenceActivator(Startup2.GetLogger(), extPcDeactivation);
            statusFormat = extPcDeactivation ? Properties.Resources.ViewHeadlineText_WebDeactWizardwithActFile : Properties.Resources.ViewHeadlineText_WebDeactWizard;
            // The two page sets differ. UpdateWizardControls covers the page types of both sets in
            // its switch.
            if (extPcDeactivation)
            {
                AddPage(new LmPage_LoadDeactivationFile(activation));
            }
            else
            {
                AddPage(new Test.DeactivationInfoPage(activation));
                AddPage(new LmPage_SelectProducts(activation));
            }
            AddPage(new DeactivationLicensesPage(activation));
            AddPage(new DeactivationResultsPage(activation));
            AttachPages();
            LayoutControls();
            this.SizeChanged += new EventHandler(delegate { LayoutControls(); });
            UpdateWizardControls();
        }

        internal override void DoUpdate()
        {
            // Each update restarts at the first page. Moving to page 0 is never a forward move, so
            // no request is sent.
            DoNavigate(currentPage, 0);
        }

        internal override void DoUpdateWizardControls()
        {
            UpdateWizardControls();
        }

        private void UpdateWizardControls()
        {
            UpdateStatus(currentPage + 1);
            ShowCurrentPage();
            bool nextEnabled = false;
            // Going back is allowed on every page after the first, except on the result page
            // below.
            bool previousEnabled = currentPage > 0;
            switch (pages[currentPage].IsPage)
            {
                case LmPage.PageType.DeactInfoFirst:
                    nextEnabled = true;
                    break;
                case LmPage.PageType.SelectProd:
                    nextEnabled = activation.HasActivatableProducts;
                    break;
                case LmPage.PageType.LoadDeactivationFile:
                    nextEnabled = activation.IsLicenceLoaded;
                    break;
                case LmPage.PageType.DeactivationLicenses:
                    // Next is offered only after a successful request. A running or failed request
                    // keeps the user on the request page.
                    nextEnabled = activation.RequestStatus == LicenceActivator.JobStatus.RequestSuccess;
                    break;
                case LmPage.PageType.DeactivationResults:
                    // No way back from the result. Going back onto the request page would not
                    // resend in any case, since only forward moves send.
                    previousEnabled = false;
                    break;
            }
            // First is enabled only when Previous is and the wizard is past its first page.
            SetFirstEnabled(currentPage > 0 && previousEnabled);
            SetNextEnabled(nextEnabled);
            SetPreviousEnabled(previousEnabled);
            SetExitControlsState(true);
        }

        /// <summary>
        /// Moving forward onto the request page sends the deactivation first.
        /// </summary>
        internal override void DoNavigate(int lastPage, int nextPage)
        {
            currentPage = nextPage;
            // Only a forward move onto the request page sends. Going back onto it shows the
            // earlier status without a new request.
            if (nextPage > lastPage && pages[nextPage].IsPage == LmPage.PageType.DeactivationLicenses)
            {
                SendDeactivation();
            }
            // The page is updated after the send, so it shows the new RequestStatus and
            // StatusMessage.
            pages[nextPage].DoUpdate();
            UpdateWizardControls();
        }

        /// <summary>
        /// The server's answer is not read further: a reply counts as success, as for the
        /// activation requests; an error is shown on the request page.
        /// </summary>
        internal virtual void SendDeactivation()
        {
            activation.ServerAddress = serviceCallMessage;
            activation.ServerPath = Properties.Resources.WebServiceMsgText_CallInfo;
            // Running stays set until the try block ends in RequestSuccess or NOK.
            activation.RequestStatus = LicenceActivator.JobStatus.Running;
            try
            {
                XmlDocument request = activation.BuildActivationRequest(activation, LicensingCore.LicenseSettings.FctReqWebDeacLic);
                activation.LicenceDocument = Startup2.GetSoapClient().Call(request);
                // The local step runs only when IsOnline is false, and it runs after the server's
                // reply has been stored in LicenceDocument.
                if (!activation.IsOnline)
                {
                    activation.TryDeactivate();
                }
                // Clears any error left by an earlier attempt.
                activation.StatusMessage = "";
                activation.RequestStatus = LicenceActivator.JobStatus.RequestSuccess;
            }
            catch (Exception ex)
            {
                // Errors from building the request, from the call or from TryDeactivate all end
                // here as NOK with their message.
                activation.StatusMessage = ex.Message;
                activation.RequestStatus = LicenceActivator.JobStatus.NOK;
            }
        }
    }
}
