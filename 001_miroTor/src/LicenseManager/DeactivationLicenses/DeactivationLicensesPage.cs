/*
 * A wizard page that shows the activator's server address and path in a large label, with its
 * status message on a warning line below. Both labels are styled from the app theme. DoUpdate
 * refreshes them from the shared LicenceActivator, and the SizeChanged handler lays them out
 * again.
 */
using miroTor;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LicenseManager.DeactivationLicenses
{
    internal class DeactivationLicensesPage : LmPage
    {
        private LicenceActivation.LicenceActivator LmEx;

        internal DeactivationLicensesPage(LicenceActivation.LicenceActivator act)
        {
            this.components = null;
            this.LmEx = act;
            this.InitializeComponent();
            // Until DoUpdate runs, the summary shows only the server address. DoUpdate replaces it
            // with the address followed by the path.
            this.SummaryLabel.Text = act.ServerAddress;
            this.SummaryLabel.Font = Launcher.Startup2.GetAppState().GetTheme().GetTextFont();
            this.SummaryLabel.ForeColor = Launcher.Startup2.GetAppState().GetTheme().GetTextColor();
            this.LabelWarn.ForeColor = Launcher.Startup2.GetAppState().GetTheme().GetTextColor();
            this.LabelWarn.Font = Launcher.Startup2.GetAppState().GetTheme().GetTextFont();
        }

        public override PageType IsPage => PageType.DeactivationLicenses;

        internal override void DoUpdate()
        {
            this.SummaryLabel.Text = LmEx.ServerAddress + LmEx.ServerPath;
            this.LabelWarn.Text = LmEx.StatusMessage;
        }

        /// <summary>
        /// Keeps 30px side margins and pins the warning 42px above the bottom. For example, a
        /// 432x222 client gives a 372x142 summary at (30,30) and a warning line at top 180.
        /// </summary>
        private void Resize()
        {
            SummaryLabel.Left = 30;
            SummaryLabel.Top = 30;
            SummaryLabel.Width = this.ClientSize.Width - 60;
            SummaryLabel.Height = this.ClientSize.Height - 80;
            LabelWarn.Left = 30;
            LabelWarn.Top = this.ClientSize.Height - 42;
            LabelWarn.Width = this.ClientSize.Width - 60;
        }

        private void LmPage_DeactivationLicenses_SizeChanged(object sender, EventArgs e)
        {
            Resize();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.LabelWarn = new System.Windows.Forms.Label();
            this.SummaryLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // LabelWarn
            // 
            this.LabelWarn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Italic);
            this.LabelWarn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.LabelWarn.Location = new System.Drawing.Point(34, 102);
            this.LabelWarn.Name = "LabelWarn";
            this.LabelWarn.Size = new System.Drawing.Size(298, 22);
            this.LabelWarn.TabIndex = 2;
            this.LabelWarn.Text = "label1";
            // 
            // SummaryLabel
            // 
            this.SummaryLabel.BackColor = System.Drawing.Color.Transparent;
            this.SummaryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Italic);
            this.SummaryLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.SummaryLabel.Location = new System.Drawing.Point(33, 45);
            this.SummaryLabel.MaximumSize = new System.Drawing.Size(0, 500);
            this.SummaryLabel.Name = "LabelResultsNote";
            this.SummaryLabel.Size = new System.Drawing.Size(49, 20);
            this.SummaryLabel.TabIndex = 3;
            this.SummaryLabel.Text = "label1";
            // 
            // DeactivationLicensesPage
            // 
            this.Controls.Add(this.SummaryLabel);
            this.Controls.Add(this.LabelWarn);
            this.Name = "LmPage_DeactivationLicenses";
            this.Size = new System.Drawing.Size(432, 222);
            this.SizeChanged += new System.EventHandler(this.LmPage_DeactivationLicenses_SizeChanged);
            this.ResumeLayout(false);
        }

        private IContainer components;
        private Label LabelWarn;
        public Label SummaryLabel;
    }
}
