/*
 * Status panel for the internet access check. It subscribes to the shared checker's pre-hooks and
 * post-hooks, and on each one repaints the text, colour and icon from the checker's current state.
 * Post-hooks arrive on the checker's worker thread, so both handlers marshal to the UI thread with
 * Invoke before RefreshInetState reads the checker. Load refreshes once more to show the state
 * current at display time.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace miroTor
{
    public class LmStateInetControl : LmStateControl 
    {
        private System.ComponentModel.IContainer components = null;

        public LmStateInetControl()
        {
            InitializeComponent();


            titleLabel.Text = miroTor.Properties.Resources.StateInetAccessControl_Thema;
            configLink.Text = miroTor.Properties.Resources.StateInetAccessControl_ConfigButtonText;


            // Hooks are registered in the constructor and never removed, so the checker keeps this
            // control alive and still calls it after disposal; the hooks then return at once.
            Launcher.Startup2.GetProductManager().GetInetAccessChecker().AddPreHook(
                new InetWorkers.BaseInetWorker.Callback(RefreshOnPreRun));
            Launcher.Startup2.GetProductManager().GetInetAccessChecker().AddPostHook(
                new InetWorkers.BaseInetWorker.Callback(RefreshOnPostRun));


        }

        #region @ 멀티쓰레드콜을 위한 메소드 @

        internal void RefreshOnPreRun()
        {
            // Invoke needs a window handle, so events before the handle exists or after disposal
            // are dropped; the refresh in Load covers anything missed before the handle was
            // created.
            if (this.IsDisposed || !this.IsHandleCreated)
                return;
            MethodInvoker mi = new MethodInvoker(DoInetAccessControlChecking);
            // Invoke blocks the calling thread until the UI thread finishes, so StartCheck does
            // not start the worker until the panel shows Checking.
            this.Invoke(mi);
        }

        internal void RefreshOnPostRun()
        {
            if (this.IsDisposed || !this.IsHandleCreated)
                return;
            MethodInvoker mi = new MethodInvoker(DoInetAccessControlChecked);
            // Blocks the worker thread until the refresh is done, so the checker's completion
            // callback runs only after the panel shows the result.
            this.Invoke(mi);
        }

        #endregion


        internal void RefreshInetState()
        {
            statusLabel.Text = Launcher.Startup2.GetProductManager().GetInetAccessChecker().GetStateText();
            // States other than the four handled keep the previous colour and icon, and
            // GetStateText gives them empty text.
            switch (Launcher.Startup2.GetProductManager().GetInetAccessChecker().GetState())
            {
                case InetAccess.InetAccessChecker.AccessState.NotChecked:
                    statusLabel.ForeColor = Launcher.Startup2.GetAppState().GetThemeSettings().GetMutedColor();
                    statusIcon.Visible = false;
                    break;

                case InetAccess.InetAccessChecker.AccessState.NotAvailable:
                    statusLabel.ForeColor = Launcher.Startup2.GetAppState().GetThemeSettings().GetErrorColor();
                    statusIcon.Visible = false;
                    break;

                case InetAccess.InetAccessChecker.AccessState.Available:
                    statusLabel.ForeColor = Launcher.Startup2.GetAppState().GetThemeSettings().GetSuccessColor();
                    statusIcon.Visible = true;
                    break;

                // Checking leaves statusIcon untouched, so an icon shown after an earlier
                // Available result stays visible during a recheck.
                case InetAccess.InetAccessChecker.AccessState.Checking:
                    statusLabel.ForeColor = Launcher.Startup2.GetAppState().GetThemeSettings().GetInfoColor();
                    break;
            }
        }


        private void DoInetAccessControlChecking()
        {
            RefreshInetState();
        }

        private void DoInetAccessControlChecked()
        {
            RefreshInetState();
        }


        /// <summary>
        /// Wired to Load in InitializeComponent.
        /// </summary>
        private void LmStateNwControl_Load(object sender, EventArgs e)
        {
            RefreshInetState();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = ResourceStrings.StringTable.Cjvtf0fWIq(24984);
            this.Size = new System.Drawing.Size(188, 75);
            this.Load += new System.EventHandler(this.LmStateNwControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
