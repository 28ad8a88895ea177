using System;

namespace miroTor
{
    /// <summary>
    /// Base class containing the basic functions for the different user control pages shown on the right 
    /// side of the dialog.
    /// </summary>
    public class ViewBase : LmUserControlBase
    {
        /// <summary>
        /// Enumeration specifying the user control page views that are to be used.
        /// </summary>
        public enum View
        {
            Logo,
            VwProductLicences,
            VwProdActiv_InfoView,
            VwProdActiv_Web,
            VwProdActiv_WebWizard = VwProdActiv_Web,
            VwActivatationMail,
            VwAdminNetwork,
            AdminNetworkLic,
            AdminNetworkUsers,
            VwDeactivation,
            VwActivationWithoutWeb,
            VwActivationWithoutWeb_ImportActivationFile,
            VwActivationWithoutWeb_ActivateExternalPC,
            VwAdmin,
            VwAdminNetworkAccessOptions,
            AdminNetworkServiceOptions,
            VwInternetOptions,
            SelectDialog,
            DeactivationWeb,
            VwDeactivationWithoutWeb,
            DeactivationWithoutWeb_ExternalPC,
            DeactivationWithoutWeb_ExportFile,
            DeactivationWithoutWeb_ReadFile,
            VwExpActivationFileWizard,
            VwProductUpdates,
            VwCustLicInfo,
            VwSetupActivation,
            NoView
        }
        private View _View;

        internal System.Windows.Forms.Timer refreshTimer;
        internal string serviceCallMessage;
        internal DateTime lastUpdate; 

        internal ExitControls.IExitControls hostWindow;
        internal DateTimeFormatting.DateTimeParser viewState = new DateTimeFormatting.DateTimeParser();

        private System.ComponentModel.IContainer components;

        public ViewBase() 
        {
            Init( View.Logo );
        }
        public ViewBase( View idView )
        {
            Init( idView );
        }

        /// <summary>
        /// Initializes the page for the given view.
        /// </summary>
        /// <param name="idView">The view shown by this page.</param>
        private void Init( View idView )
        {
            hostWindow = null;
            this.Visible = false;
            _View = idView;
            InitializeComponent();
            serviceCallMessage = miroTor.Properties.Resources.IPCommMsgText_imcLicServCall;
            lastUpdate = new DateTime( 0L );
        }

        /// <summary>
        /// Switches on and off the back button and the cancel button.
        /// </summary>
        /// <param name="state">The new operating mode of the buttons.</param>
        internal void SetExitControlsState( bool state )
        {
            if( hostWindow != null )
                hostWindow.SetStateExitControls( state );
        }

        /// <summary>
        /// Closes the host window, if one is set.
        /// </summary>
        internal void CloseHost()
        {
            if( hostWindow != null )
                hostWindow.LmClose();
        }

        /// <summary>
        /// Creates the status bar timer.
        /// </summary>
        /// <param name="interval">Requested time interval between two updates; the timer always uses 750 ms.</param>
        /// <param name="TimerHandlerFunc">Reference to the event handler function.</param>
        internal void StartRefreshTimer( int interval, System.EventHandler TimerHandlerFunc )
        {
            refreshTimer = new System.Windows.Forms.Timer();
            refreshTimer.Interval = 750;
            refreshTimer.Tick += TimerHandlerFunc;
        }

        /// <summary>
        /// Returns the specified user control in the user control page.
        /// </summary>
        /// <returns>The selected view.</returns>
        internal View GetCurrentView()
        {
            return this._View;
        }

        /// <summary>
        /// Returns the minimum height of the user control page.
        /// </summary>
        /// <returns>Minimum size.</returns>
        internal virtual int GetInitHeight(  )
        {
            return 0;
        }

        /// <summary>
        /// Method for updating the user control content that is to be overwritten in the descendant class.
        /// </summary>
        internal virtual void DoUpdate()
        {}

        /// <summary>
        /// Method for updating the user control content that is to be overwritten in the descendant class.
        /// </summary>
        internal virtual void DoUpdatePage()
        {}

        /// <summary>
        /// Method for updating the user control content that is to be overwritten in the descendant class.
        /// </summary>
        internal virtual void DoUpdateWizardControls()
        {}

        internal virtual void DoUpdateControls( )
        {}

        internal virtual bool CanSwitch()
        {
            return true;
        }
    
        /// <summary>
        /// Dummy that is to be overwritten in some descendant classes.
        /// </summary>
        /// <param name="ctrlIdx">The index of each control.</param>
        /// <param name="ctrlText">The content of the controls.</param>
        internal virtual void SetControlText( int ctrlIdx, string ctrlText )
        {}

        // Clean up any resources being used.
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }

            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ViewBase
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Name = imcUniLkLinuxLm.Strings.AdminLicense_UControl_ViewBase;
            this.Size = new System.Drawing.Size( 235, 222 );
            this.ResumeLayout( false );
        }
    } // class
}
