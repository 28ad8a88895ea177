/*
 * Runs a four-page wizard that builds an activation file for export, with every page sharing one
 * LicenceActivator. The constructor puts the activator into export-file mode, loads its product
 * key settings and checks the fingerprint. It then adds the pages in this order: customer data,
 * serial number, fingerprint, save file. Each move goes through DoNavigate, which refreshes the
 * target page and then has UpdateWizardControls set the buttons from that page's type and the
 * activator's validity flags. DoUpdate checks the licence file again and always returns to the
 * first page.
 */
using System;
using miroTor;
using LicenceActivation;
using ExitControls;
using Messaging;
using Labels2;
using Launcher;
using System.Windows.Forms;
using System.ComponentModel;

namespace LicenseWizard
{
    internal class ExportActivationWizard : VwWizardN
    {
        /// <summary>
        /// Passed by reference to every page, so what one page enters is what the others read and
        /// what decides the Next button.
        /// </summary>
        internal LicenceActivator order;
        /// <summary>
        /// Stays true from construction until DoUpdate reads it from the startup info; while false,
        /// Next is blocked on the customer data page.
        /// </summary>
        bool licenceFileValid;
        private System.ComponentModel.IContainer components;

        public ExportActivationWizard(ViewBase.View view, bool flag, IExitControls exitControls)
            : base(view, exitControls)
        {
            this.order = new LicenceActivator(Launcher.Startup2.GetLogger(), false);
            this.order.Mode = LicenceActivator.ActivationMode.ExportFile;
            this.order.LoadProductKeySettings();
            this.order.CheckFingerprintMatch();
            // Assumed valid here because the first real check happens in DoUpdate.
            this.licenceFileValid = true;

            InitializeComponent();

            statusFormat = miroTor.Properties.Resources.ViewHeadlineText_WizardExportActivationFile;

            { // Page 1
                LmPage p = new miroTor.LmPage_CustomerData(order);
                this.AddPage(p);
            }

            { // Page 2
                LmPage p = new miroTor.LmPage_SelectSerialnumber(order);
                this.AddPage(p);
            }

            { // Page 3
                miroTor.LmPage_FingerPrintData p = new miroTor.LmPage_FingerPrintData(order);
                p.SetDescription(0, miroTor.Properties.Resources.WizardPage_Fp_DescText_2);
                this.AddPage(p);
            }

            { // Page 4
                LmPage p = new App.Activation.SaveActivationFilePage(order);
                this.AddPage(p);
            }

            // Pages must be added before this point, because UpdateWizardControls indexes
            // pages[currentPage].
            this.AttachPages();
            this.RefreshLayout();
            this.UpdateWizardControls();
        }

        private void RefreshLayout()
        {
            this.LayoutControls();
        }

        private void HandleSizeChanged(object sender, System.EventArgs args)
        {
            this.RefreshLayout();
        }

        internal override void DoUpdateWizardControls()
        {
            this.UpdateWizardControls();
        }

        internal override void DoUpdatePage()
        {
            // An index outside the page list makes this a no-op, so not even the page's DoUpdate
            // runs.
            if ((this.currentPage >= 0) && (this.currentPage < this.pages.Count))
            {
                // Every path ends in break, so the body runs once at most; the loop only gives the
                // checks early exits.
                while (true)
                {
                    this.order.LoadDongles();

                    if (this.order.HasSingleDongle())
                        break;

                    // The fallback below applies only when HasSingleDongle is false and the
                    // connection type currently equals the GetFooter value.
                    if (!this.order.ConnectionType.Equals(LabelText.GetFooter()))
                        break;

                    // The connection type is switched to the GetTitle value; a fingerprint or save
                    // page showing data for the old type is then sent back to the serial number
                    // page.
                    this.order.ConnectionType = LabelText.GetTitle();

                    if ((this.pages[this.currentPage].IsPage == miroTor.LmPage.PageType.Fp) ||
                        (this.pages[this.currentPage].IsPage == miroTor.LmPage.PageType.SaveActivationFile))
                    {
                        int serialPage = this.FindPageIndex(miroTor.LmPage.PageType.SerialNo);

                        this.DoNavigate(this.currentPage, serialPage);
                    }

                    break;
                }

                // After a redirect this is the serial page, so it gets DoUpdate a second time,
                // once in DoNavigate and once here.
                this.pages[this.currentPage].DoUpdate();
            }
        }

        internal override void DoUpdate()
        {
            this.licenceFileValid = Launcher.Startup2.GetStartupInfo().IsEnabled();

            // Returns to page 0 whatever the current page is.
            this.DoNavigate(this.currentPage, 0);

            this.UpdateWizardControls();

            // The message is shown after navigation, so the wizard is already on the first page
            // with Next set from the new flag.
            if(this.licenceFileValid == false)
            {
                Launcher.Startup2.GetMainView().ShowMessage(miroTor.Properties.Resources.ErrMsg_LicenceFile, MessageDestination.MessageBox);
            }
        }

        private void UpdateWizardControls()
        {
            // UpdateStatus takes a 1-based number; for example, index 2 shows as page 3.
            this.UpdateStatus(this.currentPage + 1);

            this.ShowCurrentPage();

            bool exitEnabled = true;
            bool firstEnabled = (this.currentPage > 0);
            bool nextEnabled;
            bool previousEnabled;

            switch (this.pages[this.currentPage].IsPage)
            {
                // Any page type not listed below cannot move forward.
                default:
                    nextEnabled = false;
                    previousEnabled = true;

                    break;

                case miroTor.LmPage.PageType.CustData:
                    // Both conditions must hold; for example, a valid key with an invalid licence
                    // file still disables Next.
                    nextEnabled = this.order.IsKeyValid && this.licenceFileValid;
                    previousEnabled = false;

                    break;

                case miroTor.LmPage.PageType.SerialNo:
                    nextEnabled = this.order.IsProductKeyValid;
                    previousEnabled = true;

                    break;

                case miroTor.LmPage.PageType.Fp:
                    nextEnabled = this.order.IsActivated;
                    previousEnabled = true;

                    break;

                case miroTor.LmPage.PageType.SaveActivationFile:
                    // The save page is last, so Next stays off.
                    nextEnabled = false;
                    previousEnabled = true;
                    break;
            }

            this.SetFirstEnabled(firstEnabled);
            this.SetNextEnabled(nextEnabled);
            this.SetPreviousEnabled(previousEnabled);
            this.SetExitControlsState(exitEnabled);
        }

        internal override void DoNavigate(int fromIndex, int toIndex)
        {
            // The page is refreshed before the buttons are computed, so the buttons reflect the
            // updated activator state.
            this.currentPage = toIndex;
            this.pages[toIndex].DoUpdate();
            this.UpdateWizardControls();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Applies resources and connects SizeChanged, so every resize runs LayoutControls through
        /// RefreshLayout.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportActivationWizard));

            this.SuspendLayout();

            resources.ApplyResources(this, "$this");
            this.Name = "VwWizardDlgMiscellaneous5";
            this.SizeChanged += new System.EventHandler(this.HandleSizeChanged);

            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
