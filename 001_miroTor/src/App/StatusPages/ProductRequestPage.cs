/*
 * Shows a licence activator's server target and status message on a rounded, themed page. The
 * constructor stores the activator, builds the labels and styles them from the app theme. DoUpdate
 * copies the activator's current values into both labels. Each client-size change reruns
 * LayoutControls, which positions the labels from the new size.
 */
namespace App.StatusPages {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using miroTor;
    using LicenceActivation;
    using Launcher;
    using ResourceStrings;

    internal class ProductRequestPage : LmPage {
        private LicenceActivator activator;
        private IContainer components;
        public Label titleLabel;
        private Label statusLabel;


        public ProductRequestPage(LicenceActivator e) {
            components = null;
            activator = e;
            InitializeComponent();
            CornerRadius = 20;
            titleLabel.ForeColor = Startup2.GetAppState().GetTheme().GetForeColor();
            // Until DoUpdate runs, the title shows only the server address, without the path.
            titleLabel.Text = e.ServerAddress;
            titleLabel.Font = Startup2.GetAppState().GetTheme().GetFont();
            statusLabel.ForeColor = Startup2.GetAppState().GetTheme().GetForeColor();
            statusLabel.Font = Startup2.GetAppState().GetTheme().GetFont();
        }

        public override PageType IsPage {
            get {
                return PageType.ReqProd;
            }
        }

        internal override void DoUpdate() {
            titleLabel.Text = activator.ServerAddress + activator.ServerPath;
            statusLabel.Text = activator.StatusMessage;
        }

        private void LayoutControls() {
            titleLabel.Left = 30;
            titleLabel.Top = 30;
            // For a 400x300 client area, the title is 340x220 and ends at 250, and the status line
            // starts at 258, just below it.
            titleLabel.Width = ClientSize.Width - 60;
            titleLabel.Height = ClientSize.Height - 80;

            statusLabel.Left = 30;
            statusLabel.Top = ClientSize.Height - 42;
            statusLabel.Width = ClientSize.Width - 60;
        }

        private void HandleClientSizeChanged(object e, System.EventArgs o) {
            LayoutControls();
        }

        protected override void Dispose(bool e) {
            if (e && components!=null) {
                components.Dispose();
            }
            base.Dispose(e);
        }

        /// <summary>
        /// Hooks ClientSizeChanged only after the labels exist and are added, so LayoutControls
        /// always has both to position.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager e = new ComponentResourceManager(typeof(ProductRequestPage));
            titleLabel = new System.Windows.Forms.Label();
            statusLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            titleLabel.AccessibleDescription = null;
            titleLabel.AccessibleName = null;
            e.ApplyResources(titleLabel, StringTable.GetString(28604));
            titleLabel.BackColor = System.Drawing.Color.Transparent;
            titleLabel.MaximumSize = new System.Drawing.Size(0, 500);
            titleLabel.Name = StringTable.GetString(28604);
            statusLabel.AccessibleDescription = null;
            statusLabel.AccessibleName = null;
            e.ApplyResources(statusLabel, StringTable.GetString(28576));
            statusLabel.Name = StringTable.GetString(28576);
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            e.ApplyResources(this, StringTable.GetString(24858));
            this.BackgroundImage = null;
            this.Controls.Add(statusLabel);
            this.Controls.Add(titleLabel);
            this.Font = null;
            this.Name = StringTable.GetString(33632);
            this.ClientSizeChanged += new System.EventHandler(HandleClientSizeChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
