/*
 * Status panel for network access, driven by the status indicator's start, pre and post hooks.
 * RefreshNwState shows the indicator's access state only for the ZeroConfig edition, and a fixed
 * disabled text for any other edition. Hook calls can come from other threads, so each handler
 * marshals onto the UI thread with Invoke. Registration and a first refresh happen in the Load
 * handler.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace miroTor
{
    public class LmStateNwControl : LmStateControl
    {
        private System.ComponentModel.IContainer components = null;

        public LmStateNwControl()
        {
            InitializeComponent();


            titleLabel.Text = miroTor.Properties.Resources.StateNwAccessControl_Thema;
            configLink.Text = miroTor.Properties.Resources.StateNwAccessControl_ConfigButtonText;
        }


        #region @ 멀티쓰레드콜을 위한 메소드 @

        internal void RefreshNwOnPreRun()
        {
            // Invoke throws when no handle exists, so a hook arriving before the handle is created
            // or after disposal is dropped instead.
            if (this.IsDisposed || !this.IsHandleCreated)
                return;
            MethodInvoker mi = new MethodInvoker(DoNwAccessControlChecking);
            // Invoke waits for the UI thread to finish the refresh before the indicator's hook
            // loop moves on to its next callback.
            this.Invoke(mi);
        }
        internal void RefreshNwOnPostRun()
        {
            if (this.IsDisposed || !this.IsHandleCreated)
                return;
            MethodInvoker mi = new MethodInvoker(DoNwAccessControlChecked);
            this.Invoke(mi);
        }
        internal void RefreshNwOnStartRun()
        {
            if (this.IsDisposed || !this.IsHandleCreated)
                return;
            // The start hook targets RefreshNwState directly, and the pre and post wrappers below
            // also only call it, so all three stages repaint in the same way.
            MethodInvoker mi = new MethodInvoker(RefreshNwState);
            this.Invoke(mi);
        }
    
        #endregion


        internal void RefreshNwState()
        {
            // The edition is checked on every refresh, so a change of edition shows at the next
            // hook or Load without rebuilding the panel.
            if( Launcher.Startup2.GetProductManager().GetStatusIndicator().GetLicenseType() == Editions.EditionKind.ZeroConfig )
            {
                statusLabel.Text = Launcher.Startup2.GetProductManager().GetStatusIndicator().GetAccessStateText();
                // An access state not listed here updates only the text and keeps the previous
                // colour and icon.
                switch (Launcher.Startup2.GetProductManager().GetStatusIndicator().GetAccessState())
                {
                    // Of these states only AsIpCollision shows statusIcon, and AsSucceeded hides
                    // it; in the internet panel only Available shows it.
                    case NetworkAccess.MonpQvRnk1ukiZ8Xce.NetworkAccessState.AsSucceeded:
                        statusLabel.ForeColor = Launcher.Startup2.GetAppState().GetThemeSettings().GetSuccessColor();
                        statusIcon.Visible = false;
                        break;

                    case NetworkAccess.MonpQvRnk1ukiZ8Xce.NetworkAccessState.AsIpCollision:
                        statusLabel.ForeColor = Launcher.Startup2.GetAppState().GetThemeSettings().GetErrorColor();
                        statusIcon.Visible = true;
                        break;

                    case NetworkAccess.MonpQvRnk1ukiZ8Xce.NetworkAccessState.AsIpMultipleAssigned:
                        statusLabel.ForeColor = Launcher.Startup2.GetAppState().GetThemeSettings().GetErrorColor();
                        statusIcon.Visible = false;
                        break;

                    case NetworkAccess.MonpQvRnk1ukiZ8Xce.NetworkAccessState.AsUnknown:
                        statusLabel.ForeColor = Launcher.Startup2.GetAppState().GetThemeSettings().GetMutedColor();
                        statusIcon.Visible = false;
                        break;

                    case NetworkAccess.MonpQvRnk1ukiZ8Xce.NetworkAccessState.AsFailed:
                        statusLabel.ForeColor = Launcher.Startup2.GetAppState().GetThemeSettings().GetErrorColor();
                        statusIcon.Visible = false;
                        break;

                    case NetworkAccess.MonpQvRnk1ukiZ8Xce.NetworkAccessState.AsChecking:
                        statusLabel.ForeColor = Launcher.Startup2.GetAppState().GetThemeSettings().GetInfoColor();
                        statusIcon.Visible = false;
                        break;
                }
            }
            else
            {
                // Any edition other than ZeroConfig shows the disabled text in the muted colour
                // with no icon, whatever the indicator reports.
                statusLabel.Text = miroTor.Properties.Resources.NwAccessText_Disabled;
                statusLabel.ForeColor = Launcher.Startup2.GetAppState().GetThemeSettings().GetMutedColor();
                statusIcon.Visible = false;
            }
            
        }


        /// <summary>
        /// The pre and post hooks both end in RefreshNwState, so they repaint identically.
        /// </summary>
        private void DoNwAccessControlChecking()
        {
            RefreshNwState();
        }
        private void DoNwAccessControlChecked()
        {
            RefreshNwState();
        }


        /// <summary>
        /// Hooks are registered on Load rather than in the constructor, so no callback can reach
        /// this control before its handle exists; after disposal they return at once. Loading
        /// twice would register them twice.
        /// </summary>
        private void LmStateNwControl_Load(object sender, EventArgs e)
        {
            Launcher.Startup2.GetProductManager().GetStatusIndicator().AddPreHook(
                new InetWorkers.BaseInetWorker.Callback(RefreshNwOnPreRun));
            Launcher.Startup2.GetProductManager().GetStatusIndicator().AddPostHook(
                new InetWorkers.BaseInetWorker.Callback(RefreshNwOnPostRun));
            Launcher.Startup2.GetProductManager().GetStatusIndicator().AddStartHook(
                new InetWorkers.BaseInetWorker.Callback(RefreshNwOnStartRun));
            // Hooks react only to later stages, so this refresh shows the state at the time the
            // panel loads.
            RefreshNwState();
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
            this.Name = ResourceStrings.StringTable.Cjvtf0fWIq(25024);
            this.Size = new System.Drawing.Size(188, 74);
            this.Load += new System.EventHandler(this.LmStateNwControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        
    }
}
