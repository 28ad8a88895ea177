/*
 * A wizard page that reports the outcome of a deactivation in a single label. DoUpdate picks one
 * of two resource messages depending on whether the shared activator is online. The SizeChanged
 * handler stretches the label over the client area inside a fixed margin.
 */
using miroTor;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace LicenseManager.DeactivationResults
{
    internal class DeactivationResultsPage : LmPage
    {
        private LicenceActivation.LicenceActivator LmEx;

        internal DeactivationResultsPage(LicenceActivation.LicenceActivator act)
        {
            this.components = null;
            this.LmEx = act;
            this.InitializeComponent();
            this.LabelActInfo.ForeColor = Launcher.Startup2.GetAppState().GetTheme().GetTextColor();
            this.LabelActInfo.Font = Launcher.Startup2.GetAppState().GetTheme().GetTextFont();
        }

        public override PageType IsPage => PageType.DeactivationResults;

        /// <summary>
        /// The body is empty and base.OnPaint is not called, so no Paint event is raised for this
        /// page.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Fills the client area inside a 30px margin, and AutoEllipsis trims text that does not
        /// fit. For example, a 505x222 page gives a 445x162 label at (30,30).
        /// </summary>
        private void Resize()
        {
            this.LabelActInfo.Top = 30;
            this.LabelActInfo.Left = 30;
            this.LabelActInfo.Width = this.ClientSize.Width - 60;
            this.LabelActInfo.Height = this.ClientSize.Height - 60;
        }

        /// <summary>
        /// IsOnline selects the external-deactivation result text, and any other state gets the
        /// plain deactivation result text.
        /// </summary>
        internal override void DoUpdate()
        {
            LabelActInfo.Text = "";
            if (LmEx.IsOnline)
            {
                LabelActInfo.Text = miroTor.Properties.Resources.WebDeactMsgText_ResultExtDeact;
            }
            else
            {
                LabelActInfo.Text = miroTor.Properties.Resources.WebDeactMsgText_ResultDeact;
            }
        }

        private void LmPage_DeactivationResult_SizeChanged(object sender, EventArgs e)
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
            this.LabelActInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // LabelActInfo
            // 
            this.LabelActInfo.AutoEllipsis = true;
            this.LabelActInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelActInfo.Location = new System.Drawing.Point(29, 24);
            this.LabelActInfo.Name = "LabelActInfo";
            this.LabelActInfo.Size = new System.Drawing.Size(46, 18);
            this.LabelActInfo.TabIndex = 1;
            this.LabelActInfo.Text = "label1";
            this.LabelActInfo.UseMnemonic = false;
            // 
            // DeactivationResultsPage
            // 
            this.Controls.Add(this.LabelActInfo);
            this.Name = "LmPage_DeactivationResult";
            this.Size = new System.Drawing.Size(505, 222);
            this.SizeChanged += new System.EventHandler(this.LmPage_DeactivationResult_SizeChanged);
            this.ResumeLayout(false);
        }

        private IContainer components;
        private Label LabelActInfo;
    }
}
