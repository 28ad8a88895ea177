/*
 * Shows a hidden-at-start view with a centred headline over a transparent gradient panel that
 * holds a themed description label. The constructor builds the controls, then fills texts and
 * fonts from resources and theme settings, then positions everything. Each later SizeChanged
 * re-runs LayoutControls, so the panel keeps tracking the client area.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ActivationViews
{
	internal class ActivationView : miroTor.ViewBase
	{
		private IContainer components;

		private CenteredLabels.CenteredLabel headlineLabel;

		private Label descriptionLabel;

		private GradientControls.GradientPanel contentPanel;

		public ActivationView()
			: base(miroTor.ViewBase.View.VwActivationWithoutWeb)
		{
			components = null;
			base.Visible = false;
			// InitializeComponent must come first, because UpdateTexts and LayoutControls both
			// dereference the controls it creates.
			InitializeComponent();
			UpdateTexts();
			LayoutControls();
		}

		public void UpdateTexts()
		{
			SuspendLayout();
			headlineLabel.Text = global::miroTor.Properties.Resources.VwHeadlineText_ActivateWithoutInetAccess;
			contentPanel.GradientAngle = 20;
			descriptionLabel.ForeColor = Launcher.Startup2.GetAppState().GetThemeSettings().GetTextColor();
			// The description is three resource texts joined by the same string-table separator,
			// in a fixed order.
			descriptionLabel.Text = global::miroTor.Properties.Resources.VwTxt_DocSpecialFunctions1 + ResourceStrings.StringTable.Cjvtf0fWIq(35074) + global::miroTor.Properties.Resources.VwTxt_DocSpecialFunctions2 + ResourceStrings.StringTable.Cjvtf0fWIq(35074) + global::miroTor.Properties.Resources.VwTxt_DocSpecialFunctions3;
			descriptionLabel.Font = Launcher.Startup2.GetAppState().GetThemeSettings().GetBodyFont();
			ResumeLayout();
		}

		public void LayoutControls()
		{
			int margin = Launcher.Startup2.GetAppState().GetThemeSettings().hpHhrywbBy;
			// Centres the headline horizontally: with a client width of 600 and a label width of
			// 200, Left becomes 300 - 100 = 200.
			headlineLabel.Left = base.ClientSize.Width / 2 - headlineLabel.Size.Width / 2;
			headlineLabel.Top = margin;
			contentPanel.Top = Launcher.Startup2.GetAppState().GetThemeSettings().GetTabHeight();
			contentPanel.Left = margin;
			contentPanel.Width = base.ClientSize.Width - 2 * margin;
			// The panel spans the width minus the margin on both sides and reaches 5 pixels above
			// the bottom: a height of 400 with a tab height of 40 gives 400 - 40 - 5 = 355.
			contentPanel.Height = base.ClientSize.Height - contentPanel.Top - 5;
		}

		private void ActivationView_SizeChanged(object sender, EventArgs e)
		{
			LayoutControls();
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
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ActivationView));
			contentPanel = new GradientControls.GradientPanel();
			descriptionLabel = new Label();
			headlineLabel = new CenteredLabels.CenteredLabel();
			contentPanel.SuspendLayout();
			SuspendLayout();
			contentPanel.BackColor = Color.Transparent;
			contentPanel.Controls.Add(descriptionLabel);
			componentResourceManager.ApplyResources(contentPanel, ResourceStrings.StringTable.Cjvtf0fWIq(39366));
			contentPanel.Name = ResourceStrings.StringTable.Cjvtf0fWIq(39366);
			descriptionLabel.AutoEllipsis = true;
			descriptionLabel.BackColor = Color.Transparent;
			componentResourceManager.ApplyResources(descriptionLabel, ResourceStrings.StringTable.Cjvtf0fWIq(33078));
			descriptionLabel.Name = ResourceStrings.StringTable.Cjvtf0fWIq(33078);
			descriptionLabel.UseMnemonic = false;
			componentResourceManager.ApplyResources(headlineLabel, ResourceStrings.StringTable.Cjvtf0fWIq(39240));
			headlineLabel.BackColor = Color.Transparent;
			headlineLabel.ForeColor = Color.FromArgb(0, 70, 135);
			headlineLabel.Name = ResourceStrings.StringTable.Cjvtf0fWIq(39240);
			headlineLabel.UseMnemonic = false;
			componentResourceManager.ApplyResources(this, ResourceStrings.StringTable.Cjvtf0fWIq(24858));
			BackColor = Color.Transparent;
			base.Controls.Add(contentPanel);
			base.Controls.Add(headlineLabel);
			base.Name = ResourceStrings.StringTable.Cjvtf0fWIq(43092);
			base.SizeChanged += ActivationView_SizeChanged;
			contentPanel.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
