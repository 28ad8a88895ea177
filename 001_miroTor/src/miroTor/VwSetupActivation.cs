/*
 * Runs the setup-activation view. It lays out the product, state and support-info pages around an
 * activation panel and a continue panel, and drives activation through a one-shot poll timer.
 * Clicking the activation or demo link records the kind in ChosenMode and starts polling. Each
 * tick reads the internet access checker's state and either starts a check or opens the activation
 * dialog; the check is handed a callback that restarts polling. Callbacks from the product manager
 * reach the form through Invoke, so changes to controls run on the UI thread. LayoutMode picks the
 * arrangement used both in the constructor and on every resize.
 */
using System;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using Activation;
using Editions;
using ExitControls;
using LicenseAgent;
using InetAccess;
using Launcher;
using LicenceActivation;
using Messaging;
using ResourceStrings;

namespace miroTor
{
    public partial class VwSetupActivation : ViewBase
    {
        /// <summary>
        /// These pages are built in the constructor, not in InitializeComponent, and added to
        /// Controls there; SetControlPositions does nothing until all three exist.
        /// </summary>
        internal LmPage_SetupProducts ProductsPage;
        internal LmPage_StatesProducts StatesPage;
        internal LmPage_SetupActivationSupportInfos SupportInfoPage;
        
        /// <summary>
        /// One-shot timer: each tick stops it, so polling resumes only when StartPolling is called
        /// again. Being a Windows Forms timer, its ticks run on the UI thread.
        /// </summary>
        internal System.Windows.Forms.Timer PollTimer;
        
        /// <summary>
        /// Picks the arrangement: 1 and 2 each have a branch in the constructor and in
        /// SetControlPositions; any other value leaves the designer positions in place.
        /// </summary>
        internal int LayoutMode;
        
        /// <summary>
        /// Activation kind that ShowActivationDialog hands to HostForm; the activation and demo
        /// links set it before polling starts.
        /// </summary>
        internal LicenceActivator.ActivationKind ChosenMode;

        internal VwSetupActivation(IExitControls _IExit) : 
                base(View.VwSetupActivation)
        {
            // InitializeComponent never assigns components, so it stays null and Dispose skips it.
            components = null;
            LayoutMode = 2;
            ChosenMode = LicenceActivator.ActivationKind.Standard;
            hostWindow = _IExit;
            // Created disabled with a 100 ms interval, so the first tick comes about 100 ms after
            // StartPolling.
            PollTimer = new System.Windows.Forms.Timer();
            PollTimer.Tick += new System.EventHandler(PollTimer_Tick);
            PollTimer.Interval = 100;
            PollTimer.Enabled = false;
            
            InitializeComponent();
            
            activationLink.SetTextAlignment(System.Drawing.ContentAlignment.MiddleLeft);
            demoLink.SetTextAlignment(System.Drawing.ContentAlignment.MiddleLeft);
            
            activationPanel.SuspendLayout();
            this.SuspendLayout();
            
            // The corner radii set on these pages are later replaced by 20 for StatesPage and
            // SupportInfoPage in both layout branches.
            ProductsPage = new LmPage_SetupProducts();
            ProductsPage.CornerRadius = 0;
            ProductsPage.Visible = true;
            this.Controls.Add(ProductsPage);
            
            StatesPage = new LmPage_StatesProducts();
            StatesPage.CornerRadius = 21;
            StatesPage.Visible = true;
            this.Controls.Add(StatesPage);
            
            SupportInfoPage = new LmPage_SetupActivationSupportInfos();
            SupportInfoPage.CornerRadius = 21;
            SupportInfoPage.Visible = true;
            this.Controls.Add(SupportInfoPage);
            
            networkStateControl.configLink.LinkClicked += NetworkConfigLink_LinkClicked;
            inetStateControl.configLink.LinkClicked += InetConfigLink_LinkClicked;
            
            // The activity calls these handlers from its own code; both marshal onto the UI thread
            // before touching continueLink.
            Startup2.GetProductManager().GetActivity().AddStartHandler(OnContinueStateChanged);
            Startup2.GetProductManager().GetActivity().AddEndHandler(OnContinueStateRefreshed);
            
            activationPanel.UseGradient = false;
            CornerRadius = 21;
            
            activationPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            
            // The two branches differ only in activationPanel.GradientAngle, which is 0 for mode 1
            // and 20 for mode 2.
            if (LayoutMode == 1)
            {
                StatesPage.CornerRadius = 20;
                continuePanel.GradientAngle = 4;
                continuePanel.UseGradient = false;
                SupportInfoPage.CornerRadius = 20;
                SupportInfoPage.UseGradient = false;
                activationPanel.GradientAngle = 0;
                inetStateControl.CornerRadius = 28;
                networkStateControl.CornerRadius = 28;
            } // EndIf
            else if (LayoutMode == 2)
            {
                StatesPage.CornerRadius = 20;
                continuePanel.GradientAngle = 4;
                continuePanel.UseGradient = false;
                SupportInfoPage.CornerRadius = 20;
                SupportInfoPage.UseGradient = false;
                activationPanel.GradientAngle = 20;
                inetStateControl.CornerRadius = 28;
                networkStateControl.CornerRadius = 28;
            } // EndIf
            
            continueLink.Text = Properties.Resources.ControlText_Continue;
            continueLink.SetLinkFont(Startup2.GetAppState().GetTheme().GetLinkFont());
            activationLink.Text = Properties.Resources.ControlText_Activation;
            demoLink.Text = Properties.Resources.ControlText_ActivationDemoFreeware;
            
            // Positions are computed once here; afterwards the SizeChanged handler recomputes
            // them.
            SetControlPositions();
        } // End Method: New
        
        /// <summary>
        /// Invoke blocks the calling thread until UpdateContinueLink has run on the UI thread; the
        /// form's handle must exist for Invoke to succeed.
        /// </summary>
        internal void OnContinueStateChanged()
        {
            System.Windows.Forms.MethodInvoker _dlgt = new System.Windows.Forms.MethodInvoker(UpdateContinueLink);
            this.Invoke(_dlgt);
        } // End Method: OnContinueStateChanged
        
        internal void OnContinueStateRefreshed()
        {
            System.Windows.Forms.MethodInvoker _dlgt = new System.Windows.Forms.MethodInvoker(UpdateContinueLinkAfterRefresh);
            this.Invoke(_dlgt);
        } // End Method: OnContinueStateRefreshed
        
        /// <summary>
        /// Each control is placed relative to controls positioned before it, so reordering the
        /// statements changes the result. The null check makes the method a no-op until the
        /// constructor has created all pages.
        /// </summary>
        private void SetControlPositions()
        {
            int _MarginX = 6;
            int _MarginY = 8;
            if (activationPanel != null && continuePanel != null && inetStateControl != null && StatesPage != null && SupportInfoPage != null && ProductsPage != null)
            {
                // Mode 1 puts the activation panel across the top and the continue panel at bottom
                // right, with the internet and network controls stacked above it. The states page
                // sits level with the network control and support info below it, while the
                // products page fills the space between the activation panel and the states page.
                if (LayoutMode == 1)
                {
                    activationPanel.Location = new System.Drawing.Point(_MarginX, _MarginY);
                    activationPanel.Width = this.ClientSize.Width - 2 * _MarginX;

                    continuePanel.Height = 35;
                    continuePanel.Location = new System.Drawing.Point(this.Width - continuePanel.Width - _MarginX,
                            this.Height - continuePanel.Height - _MarginY);

                    inetStateControl.Location = new System.Drawing.Point(this.ClientSize.Width -
                            inetStateControl.Width - _MarginX, continuePanel.Top - _MarginY - inetStateControl.Height);
                    networkStateControl.Location = new System.Drawing.Point(this.ClientSize.Width -
                            networkStateControl.Width - _MarginX, inetStateControl.Top - _MarginY - networkStateControl.Height);

                    StatesPage.Height = 35;
                    StatesPage.Location = new System.Drawing.Point(_MarginX, networkStateControl.Top);
                    StatesPage.Size = new System.Drawing.Size(continuePanel.Left - 3 * _MarginX, StatesPage.Height);
                    
                    SupportInfoPage.Location = new System.Drawing.Point(_MarginX, StatesPage.Bottom + _MarginY);
                    SupportInfoPage.Size = new Size(networkStateControl.Left - 3 * _MarginX, this.ClientSize.Height - StatesPage.Bottom - 2*_MarginY);

                    ProductsPage.Location = new System.Drawing.Point(_MarginX, activationPanel.Bottom + _MarginX);
                    ProductsPage.Height = StatesPage.Top - activationPanel.Bottom - 2 * _MarginX;
                    ProductsPage.Width = this.ClientSize.Width - 2 * _MarginX;
                } // EndIf
                else if (LayoutMode == 2)
                {
                    activationPanel.Location = new Point(_MarginX, this.ClientSize.Height - activationPanel.Height);
                    activationPanel.Width = this.ClientSize.Width - 2 * _MarginX - continuePanel.Width;
                    continuePanel.Height = activationPanel.Height;
                    continuePanel.Location = new Point(this.Width - continuePanel.Width - _MarginX, activationPanel.Top);

                    inetStateControl.Location = new System.Drawing.Point(this.ClientSize.Width -
                            inetStateControl.Width - _MarginX, activationPanel.Top - _MarginY - inetStateControl.Height);
                    networkStateControl.Location = new System.Drawing.Point(this.ClientSize.Width -
                            networkStateControl.Width - _MarginX, inetStateControl.Top - 2 - networkStateControl.Height);

                    StatesPage.Height = 35;
                    StatesPage.Location = new System.Drawing.Point(_MarginX, networkStateControl.Top - StatesPage.Height);
                    StatesPage.Size = new Size(this.ClientSize.Width - 2 * _MarginX, StatesPage.Height);

                    SupportInfoPage.Location = new System.Drawing.Point(_MarginX, StatesPage.Bottom);
                    SupportInfoPage.Size = new Size(networkStateControl.Left - 2 * _MarginX, activationPanel.Top - StatesPage.Bottom - 2 * _MarginY);

                    ProductsPage.Location = new System.Drawing.Point(_MarginX, _MarginY);
                    ProductsPage.Height = StatesPage.Top - _MarginY - 2*_MarginY;
                    ProductsPage.Width = this.ClientSize.Width - 2 * _MarginX;
                    
                    // continuePanel has the activation panel's height, so these lines center the
                    // arrow and link vertically in it: with height 63, the arrow's top is 31-8 =
                    // 23 and the designer's 20-pixel link gets 31-10 = 21.
                    continueArrow.Top = activationPanel.Height / 2 - continueArrow.Height / 2;
                    continueLink.Top = activationPanel.Height / 2 - continueLink.Height / 2;
                } // EndIf
            } // EndIf
        } // End Method: SetControlPositions
        
        /// <summary>
        /// Returns 0 outside Setup mode. In Setup mode it sums the product grid, the states page
        /// padded by 8 on both sides, the activation panel and support page each followed by 8,
        /// plus a final 8: grid 200, states 35, activation 63 and support 118 give 200+51+71+126+8
        /// = 456.
        /// </summary>
        internal override int GetInitHeight()
        {
            int _Height = 0;
            if (Startup2.GetAppState().GetActivationState().Mode == ActivationState.ActivationMode.Setup)
            {
                _Height = ProductsPage.ComputeGridHeight();
                _Height += 8 + StatesPage.Height + 8;
                _Height += activationPanel.Height + 8;
                _Height += SupportInfoPage.Height + 8;
                _Height += 8;
            } // EndIf
            return _Height;
        } // End Method: GetInitHeight
        
        private void VwSetupActivation_SizeChanged(object sender, System.EventArgs e)
        {
            SetControlPositions();
        } // End Method: VwSetupActivation_SizeChanged
        
        /// <summary>
        /// Starts the edition-dependent check as soon as the view loads.
        /// </summary>
        private void VwSetupActivation_Load(object sender, System.EventArgs e)
        {
            StartActivationCheck();
        } // End Method: VwSetupActivation_Load
        
        /// <summary>
        /// First callback given to StartCheck; Invoke of an empty delegate returns only once the UI
        /// thread has processed it.
        /// </summary>
        internal void RefreshOnUiThread()
        {
            System.Windows.Forms.MethodInvoker _dlgt = new System.Windows.Forms.MethodInvoker(delegate { });
            this.Invoke(_dlgt);
        } // End Method: RefreshOnUiThread
        
        /// <summary>
        /// Second callback given to StartCheck; restarts the poll timer on the UI thread so the
        /// next tick reads the checker's new state.
        /// </summary>
        internal void StartPollingOnUiThread()
        {
            System.Windows.Forms.MethodInvoker _dlgt = new System.Windows.Forms.MethodInvoker(RestartPolling);
            this.Invoke(_dlgt);
        } // End Method: StartPollingOnUiThread
        
        /// <summary>
        /// Completion of the internet access check is reported only through the two callbacks
        /// above, not by a return value.
        /// </summary>
        internal void RequestActivationCheck()
        {
            Startup2.GetProductManager().GetInetAccessChecker().StartCheck(RefreshOnUiThread, StartPollingOnUiThread);
        } // End Method: RequestActivationCheck
        
        /// <summary>
        /// ShowDialog blocks until the modal dialog closes, so the activity's RefreshAsync runs
        /// only afterwards.
        /// </summary>
        internal void ShowActivationDialog()
        {
            HostForm _Form = new HostForm(ChosenMode);
            // Coordinates are relative to the screen, not the window.
            Point _Origin = new Point(this.Left + 300, this.Top + 50);
            _Form.Left = this.PointToScreen(_Origin).X;
            _Form.Top = this.PointToScreen(_Origin).Y;
            Screen[] _Screens = Screen.AllScreens;
            // GetUpperBound(0) > 0 means more than one screen. The size is then capped by what
            // remains of the first screen right of and below the dialog, at most 800x500; a
            // 1920-wide screen with Left 1500 gives width 1920-1500-10 = 410. A single screen gets
            // a fixed 700x500.
            if (_Screens.GetUpperBound(0) > 0)
            {
                _Form.Width = Math.Min(_Screens[0].Bounds.Width - _Form.Left - 10, 800);
                _Form.Height = Math.Min(_Screens[0].Bounds.Height - _Form.Top - 35, 500);
            } // EndIf
            else
            {
                _Form.Width = 700;
                _Form.Height = 500;
            } // EndElse
            _Form.ShowDialog();
            Startup2.GetProductManager().GetActivity().RefreshAsync();
        } // End Method: ShowActivationDialog
        
        /// <summary>
        /// Reached from the UI thread both directly, by the link clicks, and through
        /// StartPollingOnUiThread.
        /// </summary>
        internal void StartPolling()
        {
            PollTimer.Enabled = true;
            PollTimer.Start();
        } // End Method: StartPolling
        
        /// <summary>
        /// The timer is stopped first, so each start yields one tick. Finished skips everything.
        /// Failed only re-enables input and leaves polling off. Idle disables input and starts a
        /// check that is passed StartPollingOnUiThread. Available re-enables input and opens the
        /// dialog.
        /// </summary>
        private void PollTimer_Tick(object sender, System.EventArgs e)
        {
            PollTimer.Stop();
            PollTimer.Enabled = false;

            if (Startup2.GetProductManager().GetInetAccessChecker().GetState() != InetAccessChecker.AccessState.Finished)
            {
                SetInputEnabled(true);
                if (Startup2.GetProductManager().GetInetAccessChecker().GetState() == InetAccessChecker.AccessState.Idle)
                {
                    SetInputEnabled(false);
                    RequestActivationCheck();
                } // EndIf
                else if (Startup2.GetProductManager().GetInetAccessChecker().GetState() == InetAccessChecker.AccessState.Available)
                {
                    ShowActivationDialog();
                } // EndElseIf
            } // EndIf
        } // End Method: PollTimer_Tick
        
        /// <summary>
        /// Licensed editions log event 2300 and start the status indicator's async update, passing
        /// EnableInputOnUiThread and ResetActivation as callbacks. Every other edition logs 2400
        /// and has the activity recalculate and notify at once. Runs on load and again after the
        /// network settings dialog returns OK.
        /// </summary>
        private void StartActivationCheck()
        {
            if (Startup2.GetProductManager().GetStatusIndicator().GetEdition() == EditionKind.Licensed)
            {
                Startup2.LogEventCode(2300, StringTable.Get(31106));
                Startup2.GetProductManager().GetStatusIndicator().StartAsyncUpdate(EnableInputOnUiThread, ResetActivation);
            } // EndIf
            else
            {
                Startup2.LogEventCode(2400, StringTable.Get(31152));
                Startup2.GetProductManager().GetActivity().RecalculateAndNotify();
            } // EndElse
        } // End Method: StartActivationCheck
        
        /// <summary>
        /// The empty catch discards any exception from RefreshAsync so that input is re-enabled
        /// either way; Invoke runs EnableInput on the UI thread whatever thread calls this.
        /// </summary>
        internal void ResetActivation()
        {
            try
            {
                Startup2.GetProductManager().GetActivity().RefreshAsync();
            } // Try
            catch
            {
            } // End Catch
            System.Windows.Forms.MethodInvoker _dlgt = new System.Windows.Forms.MethodInvoker(EnableInput);
            this.Invoke(_dlgt);
        } // End Method: ResetActivation
        
        internal void EnableInputOnUiThread()
        {
            System.Windows.Forms.MethodInvoker _dlgt = new System.Windows.Forms.MethodInvoker(DisableInput);
            this.Invoke(_dlgt);
        } // End Method: EnableInputOnUiThread
        
        /// <summary>
        /// Toggles both cursors and both config links together: true restores the arrow cursor and
        /// enables the links, false shows the wait cursor and disables them. The activation, demo
        /// and continue links are not changed.
        /// </summary>
        private void SetInputEnabled(bool _Enabled)
        {
            ProductsPage.SetWaitCursor(!_Enabled);
            if (_Enabled)
            {
                this.Cursor = Cursors.Arrow;
            } // EndIf
            else
            {
                this.Cursor = Cursors.WaitCursor;
            } // EndElse
            inetStateControl.SetLinkEnabled(_Enabled);
            networkStateControl.SetLinkEnabled(_Enabled);
        } // End Method: SetInputEnabled
        
        /// <summary>
        /// Only an OK result reruns StartActivationCheck; any other result leaves the current check
        /// state as it is.
        /// </summary>
        private void NetworkConfigLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            FormNwAccessConfig _Form = new FormNwAccessConfig();
            // Coordinates are relative to the screen, not the window.
            Point _Origin = new Point(this.Left + 300, this.Top + 50);
            _Form.Left = this.PointToScreen(_Origin).X;
            _Form.Top = this.PointToScreen(_Origin).Y;
            Screen[] _Screens = Screen.AllScreens;
            if (_Screens.GetUpperBound(0) > 0)
            {
                _Form.Width = Math.Min(_Screens[0].Bounds.Width - _Form.Left - 10, 800);
                _Form.Height = Math.Min(_Screens[0].Bounds.Height - _Form.Top - 35, 500);
            } // EndIf
            else
            {
                _Form.Width = 700;
                _Form.Height = 500;
            } // EndElse
            if (_Form.ShowDialog() == DialogResult.OK)
            {
                StartActivationCheck();
            } // EndIf
        } // End Method: NetworkConfigLink_LinkClicked
        
        /// <summary>
        /// Same placement as the network dialog, but with a height of 520 in both cases and no
        /// follow-up, since the dialog result is ignored.
        /// </summary>
        private void InetConfigLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            FormInetAccessConfig _Form = new FormInetAccessConfig();
            // Coordinates are relative to the screen, not the window.
            Point _Origin = new Point(this.Left + 300, this.Top + 50);
            _Form.Left = this.PointToScreen(_Origin).X;
            _Form.Top = this.PointToScreen(_Origin).Y;
            Screen[] _Screens = Screen.AllScreens;
            if (_Screens.GetUpperBound(0) > 0)
            {
                _Form.Width = Math.Min(_Screens[0].Bounds.Width - _Form.Left - 10, 800);
                _Form.Height = Math.Min(_Screens[0].Bounds.Height - _Form.Top - 35, 520);
            } // EndIf
            else
            {
                _Form.Width = 700;
                _Form.Height = 520;
            } // EndElse
            _Form.ShowDialog();
        } // End Method: InetConfigLink_LinkClicked
        
        /// <summary>
        /// Without an enabled startup info, only the licence-file message is shown. Otherwise a
        /// Failed checker is set back to Idle, so the first tick starts a new check instead of
        /// ending with polling off.
        /// </summary>
        private void ActivationLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            if (Startup2.GetStartupInfo().IsEnabled() == false)
            {
                Startup2.GetMainView().ShowMessage
                        (Properties.Resources.ErrMsg_LicenceFile, MessageDestination.Screen);
            } // EndIf
            else
            {
                ChosenMode = LicenceActivator.ActivationKind.Standard;
                if (Startup2.GetProductManager().GetInetAccessChecker().GetState() == InetAccessChecker.AccessState.Failed)
                {
                    Startup2.GetProductManager().GetInetAccessChecker().SetState(InetAccessChecker.AccessState.Idle);
                } // EndIf
                StartPolling();
            } // EndElse
        } // End Method: ActivationLink_LinkClicked
        
        /// <summary>
        /// Same flow as the activation link, but selects the Demo kind for the dialog.
        /// </summary>
        private void DemoLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            if (Startup2.GetStartupInfo().IsEnabled() == false)
            {
                Startup2.GetMainView().ShowMessage
                        (Properties.Resources.ErrMsg_LicenceFile, MessageDestination.Screen);
            } // EndIf
            else
            {
                ChosenMode = LicenceActivator.ActivationKind.Demo;
                if (Startup2.GetProductManager().GetInetAccessChecker().GetState() == InetAccessChecker.AccessState.Failed)
                {
                    Startup2.GetProductManager().GetInetAccessChecker().SetState(InetAccessChecker.AccessState.Idle);
                } // EndIf
                StartPolling();
            } // EndElse
        } // End Method: DemoLink_LinkClicked
        
        /// <summary>
        /// ContinueRequested is set before CloseHost, so the flag is already in place when the host
        /// closes.
        /// </summary>
        private void ContinueLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            Startup2.GetProductManager().GetActivity().ContinueRequested = true;
            CloseHost();
        } // End Method: ContinueLink_LinkClicked
    } // End Class: VwSetupActivation
} // End Namespace: miroTor
