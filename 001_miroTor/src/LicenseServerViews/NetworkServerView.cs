/*
 * Shows a static licence-server page in the network administration area: a centred headline above
 * a gradient panel that holds one description label. The constructor builds the controls, fills
 * the description from the theme's colour and font and a resource text, and then places
 * everything. Every later SizeChanged event repeats that placement, so the layout follows the
 * view's client size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using miroTor;
using miroTor.Properties;
using GradientControls;
using Launcher;

namespace LicenseServerViews
{
    // ************************************************************************
    /// <summary>
    /// Administration: Netzwerk (Lizenzserver)
    /// </summary>
    // ************************************************************************
    internal class NetworkServerView : ViewBase
    {
        private System.ComponentModel.IContainer components;

        public NetworkServerView()
            : base(View.VwAdminNetwork)
        {
            components = null;
            base.Visible = false;

            InitializeComponent();

            UpdateDescription();
            LayoutControls();

            headlineLabel.Text = Resources.VwHeadlineText_LicenseServer;
            contentPanel.GradientAngle = 20;
        }

        public void UpdateDescription()
        {
            descriptionLabel.ForeColor = Startup2.GetAppState().GetThemeSettings().GetTextColor();
            descriptionLabel.Text = Resources.VwText_DocNetworkServer4;
            descriptionLabel.Font = Startup2.GetAppState().GetThemeSettings().GetBodyFont();
        }

        public void LayoutControls()
        {
            // Theme margin used as the headline's top offset and as the panel's left and right
            // inset; for example, a width of 800 and a margin of 10 give a panel 780 wide starting
            // at x 10.
            int num = Startup2.GetAppState().GetThemeSettings().hpHhrywbBy;

            headlineLabel.Left = base.ClientSize.Width / 2 - headlineLabel.Size.Width / 2;
            headlineLabel.Top = num;

            contentPanel.Top = Startup2.GetAppState().GetThemeSettings().GetTabHeight();
            contentPanel.Left = num;
            contentPanel.Width = base.ClientSize.Width - 2 * num;
            // descriptionLabel sits inside contentPanel, so its Top is relative to the panel; a
            // client height of 600 with the label at 20 leaves a panel 550 high.
            contentPanel.Height = base.ClientSize.Height - descriptionLabel.Top - 30;
        }

        private void VwAdminNetworkServer_SizeChanged(System.Object sender, System.EventArgs e)
        {
            LayoutControls();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkServerView));
            headlineLabel = new CenteredLabels.CenteredLabel();
            descriptionLabel = new System.Windows.Forms.Label();
            contentPanel = new GradientControls.GradientPanel();
            contentPanel.SuspendLayout();
            SuspendLayout();
            //
            // headlineLabel
            //
            resources.ApplyResources(headlineLabel, "Vt3S1Qqhv3");
            headlineLabel.BackColor = System.Drawing.Color.Transparent;
            headlineLabel.ForeColor = System.Drawing.Color.FromArgb((int)(((byte)(0))), (int)(((byte)(70))), (int)(((byte)(135))));
            headlineLabel.Name = "Vt3S1Qqhv3";
            //
            // descriptionLabel
            //
            descriptionLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(descriptionLabel, "BdsSHx07kl");
            descriptionLabel.Name = "BdsSHx07kl";
            descriptionLabel.UseMnemonic = false;
            //
            // contentPanel
            //
            resources.ApplyResources(contentPanel, "znkSfjecQI");
            contentPanel.BackColor = System.Drawing.Color.Transparent;
            contentPanel.Controls.Add(descriptionLabel);
            contentPanel.Name = "znkSfjecQI";
            //
            // VwAdminNetworkServer
            //
            resources.ApplyResources(this, "$this");
            BackColor = System.Drawing.Color.Transparent;
            Controls.Add(contentPanel);
            Controls.Add(headlineLabel);
            Name = "VwAdminNetworkServer";
            SizeChanged += this.VwAdminNetworkServer_SizeChanged;
            contentPanel.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        private CenteredLabels.CenteredLabel headlineLabel;
        private System.Windows.Forms.Label descriptionLabel;
        private GradientControls.GradientPanel contentPanel;
    }
}
