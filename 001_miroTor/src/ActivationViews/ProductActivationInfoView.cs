/*
 * Builds a view that starts hidden and shows one product-activation message inside a panel, below
 * a horizontally centered logo label. The constructor runs designer setup first, then picks the
 * message text and color from the app's activation state, then positions the controls. Layout is
 * recomputed from the client size on every SizeChanged.
 */
namespace ActivationViews
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Activation;
    using CenteredLabels;
    using miroTor;
    using miroTor.Properties;
    using GradientControls;
    using Launcher;
    using ResourceStrings;

    internal class ProductActivationInfoView : ViewBase
    {
        private Container components = null;
        private CenteredLabel logoLabel;
        private System.Windows.Forms.Label infoLabel;
        private GradientPanel mainPanel;

        public ProductActivationInfoView() : base(View.VwProdActiv_InfoView)
        {
            this.Visible = false;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // This has to come after InitializeComponent, because infoLabel and mainPanel are null
            // until that call creates them.
            InitializeAppearance();

            LayoutControls();
        }

        private void InitializeAppearance()
        {
            this.GradientWidth = 300;
            this.mainPanel.UseGradient = false;
            this.mainPanel.GradientAngle = 20;

            // Only the Disabled update mode gets the warning color and the not-possible text.
            // Every other mode gets the normal text color and the activation text.
            if (Startup2.GetAppState().GetActivationState().Update == ActivationState.UpdateMode.Disabled)
            {
                infoLabel.ForeColor = Startup2.GetAppState().GetStyle().GetWarningColor();
                infoLabel.Text = Resources.VwText_DocProductActivationNotPossible;
            }
            else
            {
                infoLabel.ForeColor = Startup2.GetAppState().GetStyle().GetTextColor();
                infoLabel.Text = Resources.VwText_DocProductActivation;
            }
            infoLabel.Font = Startup2.GetAppState().GetStyle().GetTextFont();
        }

        private void LayoutControls()
        {
            int margin = Startup2.GetAppState().GetStyle().Margin;
            // Centers the logo horizontally. For example, a client width of 400 and a logo width
            // of 100 give Left = 200 - 50 = 150.
            this.logoLabel.Left = this.ClientSize.Width / 2 - this.logoLabel.Size.Width / 2;
            this.logoLabel.Top    = margin;
            this.mainPanel.Top             = Startup2.GetAppState().GetStyle().GetContentTop();
            this.mainPanel.Left            = margin;
            this.mainPanel.Width           = this.ClientSize.Width - (2 * margin);
            // The panel spans from the style's content top to 5 pixels above the client bottom,
            // inset by the margin on the left and right. For example, a width of 400 with a margin
            // of 10 gives a Width of 380.
            this.mainPanel.Height          = this.ClientSize.Height - this.mainPanel.Top - 5;
        }

        private void View_SizeChanged(object sender, EventArgs e)
        {
            LayoutControls();
        }

        /// <summary>
        /// Only the designer container is disposed here; base.Dispose handles the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && null != components)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProductActivationInfoView));
            this.logoLabel = new CenteredLabel();
            this.infoLabel = new System.Windows.Forms.Label();
            this.mainPanel = new GradientPanel();
            this.mainPanel.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this.logoLabel, StringTable.GetString(39240));
            this.logoLabel.BackColor = System.Drawing.Color.Transparent;
            this.logoLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(70)))), ((int)(((byte)(135)))));
            this.logoLabel.Name = StringTable.GetString(39240);
            this.infoLabel.AutoEllipsis = true;
            this.infoLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.infoLabel, StringTable.GetString(39330));
            this.infoLabel.Name = StringTable.GetString(39330);
            this.infoLabel.UseMnemonic = false;
            this.mainPanel.BackColor = System.Drawing.Color.Transparent;
            this.mainPanel.Controls.Add(this.infoLabel);
            resources.ApplyResources(this.mainPanel, StringTable.GetString(42756));
            this.mainPanel.Name = StringTable.GetString(42756);
            resources.ApplyResources(this, StringTable.GetString(24858));
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.logoLabel);
            this.Name = StringTable.GetString(42782);
            this.SizeChanged += new System.EventHandler(this.View_SizeChanged);
            this.mainPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
