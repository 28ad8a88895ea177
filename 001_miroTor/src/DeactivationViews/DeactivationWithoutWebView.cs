/*
 * Builds a view that starts hidden and shows a fixed deactivation message in the style's text
 * color and font, inside a panel below a horizontally centered logo label. The constructor creates
 * the controls, styles the label, and lays out the controls. LayoutControls then reruns on every
 * SizeChanged and can also be called from elsewhere in the assembly.
 */
namespace DeactivationViews
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using CenteredLabels;
	using miroTor;
	using miroTor.Properties;
	using GradientControls;
	using Launcher;
	using ResourceStrings;

	internal class DeactivationWithoutWebView : ViewBase
	{
		private Container components = null;
		private System.Windows.Forms.Label infoLabel;
		private GradientPanel mainPanel;
		private CenteredLabel logoLabel;

		public DeactivationWithoutWebView() : base(View.VwDeactivationWithoutWeb)
		{
			this.Visible = false;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Styling must follow InitializeComponent, because infoLabel is null before it.
			infoLabel.ForeColor   = Startup2.GetAppState().GetStyle().GetTextColor();
			infoLabel.Font        = Startup2.GetAppState().GetStyle().GetTextFont();
            infoLabel.Text        = Resources.VwTxt_DocDeactivateWithoutWeb;
            this.mainPanel.UseGradient = false;
            this.mainPanel.GradientAngle = 20;

            LayoutControls();
        }

        internal void LayoutControls()
        {
            int margin = Startup2.GetAppState().GetStyle().Margin;
            this.logoLabel.Left = this.ClientSize.Width / 2 - this.logoLabel.Size.Width / 2;
            this.logoLabel.Top    = margin;
            this.mainPanel.Top    = Startup2.GetAppState().GetStyle().GetContentTop();
            this.mainPanel.Left   = margin;
            this.mainPanel.Width  = this.ClientSize.Width - (2 * margin);
            // For example, with a client height of 300 and a content top of 60, the panel's Height
            // is 300 - 60 - 5 = 235.
            this.mainPanel.Height = this.ClientSize.Height - this.mainPanel.Top - 5;
        }

        private void View_SizeChanged(object sender, EventArgs e)
        {
            LayoutControls();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && null != components)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// SuspendLayout and the paired ResumeLayout calls stop layout passes while properties are
        /// being set. SizeChanged is attached only after every control exists, so the handler never
        /// meets null fields.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DeactivationWithoutWebView));
            this.infoLabel = new System.Windows.Forms.Label();
            this.logoLabel = new CenteredLabel();
            this.mainPanel = new GradientPanel();
            this.mainPanel.SuspendLayout();
            this.SuspendLayout();
            this.infoLabel.AutoEllipsis = true;
            this.infoLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.infoLabel, StringTable.GetString(42826));
            this.infoLabel.Name = StringTable.GetString(42826);
            this.infoLabel.UseMnemonic = false;
            resources.ApplyResources(this.logoLabel, StringTable.GetString(39240));
            this.logoLabel.BackColor = System.Drawing.Color.Transparent;
            this.logoLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(70)))), ((int)(((byte)(135)))));
            this.logoLabel.Name = StringTable.GetString(39240);
            this.logoLabel.UseMnemonic = false;
            this.mainPanel.BackColor = System.Drawing.Color.Transparent;
            this.mainPanel.Controls.Add(this.infoLabel);
            resources.ApplyResources(this.mainPanel, StringTable.GetString(39366));
            this.mainPanel.Name = StringTable.GetString(39366);
            resources.ApplyResources(this, StringTable.GetString(24858));
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.logoLabel);
            this.Name = StringTable.GetString(42876);
            this.SizeChanged += new System.EventHandler(this.View_SizeChanged);
            this.mainPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
	}
}
