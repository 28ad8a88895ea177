/*
 * Shows a fixed information message on a rounded page inside the licence wizard. The constructor
 * builds the designer label, then colours and fonts it and sets its text from the shared
 * application style and resources. On every resize the label is stretched to fill the page, inset
 * by the style's border width.
 */
using System;
using System.Windows.Forms;
using miroTor.Properties;
using LicenceActivation;
using Launcher;

namespace Test
{
    class DeactivationInfoPage : miroTor.LmPage
    {
        private System.ComponentModel.IContainer components = null;

        public DeactivationInfoPage(LicenceActivator refLicOrder)
        {
            // The label is created here, so the styling that follows must come after this call.
            InitializeComponent();

            lbInfo.ForeColor = Startup2.GetAppState().GetStyle().GetTextColor();
            lbInfo.Text = miroTor.Properties.Resources.VwText_Doc_InetDeact;
            lbInfo.Font = Startup2.GetAppState().GetStyle().GetSubheadingFont();
            CornerRadius = 20;
        }

        #region Properties
        /// <summary>
        /// Returns the Page type
        /// </summary>
        public override miroTor.LmPage.PageType IsPage
        {
            get { return miroTor.LmPage.PageType.DeactInfoFirst; }
        }
        #endregion

        #region Methods

        #region Layout/Dispose/Update

        /// <summary>
        /// Updates the page layout
        /// </summary>
        private void liveUpdateLayout()
        {
            int border = Startup2.GetAppState().GetStyle().BorderWidth;

            lbInfo.Top = border;
            lbInfo.Left = border;
            // Both sizes subtract the border twice, once for each side. For example, a 503 by 222
            // page with a border of 10 gives a label of 483 by 202.
            lbInfo.Width = ClientSize.Width - 2 * border;
            lbInfo.Height = ClientSize.Height - 2 * border;
        }

        /// <summary>
        /// Triggers redisplay
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void OnSizeChanged(object sender, System.EventArgs e)
        {
            liveUpdateLayout();
        }

        /// <summary>
        /// Releases all resources used by the page.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is released here; the label is owned by Controls and is
            // handled by the base Dispose.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }
        #endregion Layout/Dispose/Update

        #region VS Designer
        private void InitializeComponent()
        {
            this.lbInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.lbInfo.AutoEllipsis = true;
            this.lbInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F);
            this.lbInfo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lbInfo.Location = new System.Drawing.Point(22, 19);
            this.lbInfo.Name = "lbInfo";
            this.lbInfo.Size = new System.Drawing.Size(144, 18);
            this.lbInfo.TabIndex = 1;
            this.lbInfo.Text = "label1";
            this.lbInfo.UseMnemonic = false;
            this.Controls.Add(this.lbInfo);
            this.Name = "confirmInetDeact";
            this.Size = new System.Drawing.Size(503, 222);
            this.SizeChanged += new System.EventHandler(this.OnSizeChanged);
            this.ResumeLayout(false);
        }
        private System.Windows.Forms.Label lbInfo;


        #endregion VS Designer

        #endregion Methods
    }
}
