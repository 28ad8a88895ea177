/*
 * Shows a licence activator's server address and status message on a themed page with rounded
 * corners. The constructor stores the model, builds the two labels, styles them from the current
 * theme and lays them out. DoUpdate copies the model's address, path and status into the labels.
 * Every resize repeats the layout. InitializeComponent must run before any theme or text is
 * applied, because it creates the labels.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using miroTor.Properties;
using LicenceActivation;
using ResourceStrings;
namespace InfoPages
{
    class InfoPage : miroTor.LmPage
    {
        internal
#region Fields

 LicenceActivation.LicenceActivator Model;
        private System.ComponentModel.IContainer components = null;
        #endregion
public System.Windows.Forms.Label MessageLabel;
        private System.Windows.Forms.Label statusLabel;
        public
#region Constructor / Destructor

        InfoPage(LicenceActivation.LicenceActivator model)
        {
            // The labels are null until InitializeComponent runs, so the theme colours and fonts
            // can only be set after that call.
            Startup.AppBootstrap.Initialize();
            Model = model;

            InitializeComponent();

            MessageLabel.ForeColor = Launcher.Startup2.GetAppState().GetTheme().GetForeColor();
            // Until the first DoUpdate, the message shows only ServerAddress, without ServerPath.
            MessageLabel.Text = Model.ServerAddress;
            MessageLabel.Font = Launcher.Startup2.GetAppState().GetTheme().GetFont();
            statusLabel.ForeColor = Launcher.Startup2.GetAppState().GetTheme().GetForeColor();
            statusLabel.Font = Launcher.Startup2.GetAppState().GetTheme().GetFont();

            CornerRadius = 20;
            // This lays out the labels for the size set by the resources; later resizes go through
            // InfoPage_SizeChanged.
            Position();
        }
        #endregion
        #region Window-Eigenschaften

        public override miroTor.LmPage.PageType IsPage { get { return miroTor.LmPage.PageType.WebCall; } }
        #endregion // Window-Eigenschaften
        #region Methoden


        internal override void DoUpdate()
        {
            // The address and path are joined directly, with no separator added here.
            MessageLabel.Text = Model.ServerAddress + Model.ServerPath;
            statusLabel.Text = Model.StatusMessage;
        }

        void Position()
        {
            int i = Launcher.Startup2.GetAppState().GetTheme().Spacing;

            // For a 400×300 client area, MessageLabel spans x 30–370 and y 30–250, and statusLabel
            // starts at y 258, so there are fixed 30-pixel side margins and an 8-pixel gap between
            // the labels.
            MessageLabel.Left = 30;
            MessageLabel.Top = 30;
            MessageLabel.Width = this.ClientSize.Width - 60;
            MessageLabel.Height = this.ClientSize.Height - 80;

            statusLabel.Left = 30;
            statusLabel.Top = this.ClientSize.Height - 42;
            statusLabel.Width = this.ClientSize.Width - 60;
        }

        private void InfoPage_SizeChanged(object sender, System.EventArgs e)
        {
            Position();
        }
        #endregion // Methoden

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is released here; the labels belong to Controls and are
            // released by the base class.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// MaximumSize of (0, 500) caps the message label's height at 500 and leaves its width
        /// unlimited.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InfoPage));
            this.MessageLabel = new System.Windows.Forms.Label();
            this.statusLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // MessageLabel
            //
            this.MessageLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.MessageLabel, ResourceStrings.StringTable.GetString(28604));
            this.MessageLabel.MaximumSize = new System.Drawing.Size(0, 500);
            this.MessageLabel.Name = ResourceStrings.StringTable.GetString(28604);
            //
            // statusLabel
            //
            resources.ApplyResources(this.statusLabel, ResourceStrings.StringTable.GetString(28576));
            this.statusLabel.Name = ResourceStrings.StringTable.GetString(28576);

            //
            // InfoPage
            //
            this.Controls.Add(this.MessageLabel);
            this.Controls.Add(this.statusLabel);
            this.Name = ResourceStrings.StringTable.GetString(32114);
            resources.ApplyResources(this, ResourceStrings.StringTable.GetString(24858));
            this.SizeChanged += new System.EventHandler(this.InfoPage_SizeChanged);
            this.ResumeLayout(false);
        }
        #endregion Dispose
    }
}
