namespace miroTor
{
	using System;
	using System.Windows.Forms;
	using Activation;
	using miroTor;
	using miroTor.Properties;
	using Launcher;

	/// <summary>
	/// Overview of the product deactivation group.
	/// </summary>
	internal class DeactivationView : ViewBase
	{
		private Label headlineLabel;
		private Label infoLabel;

		public DeactivationView() : base(View.VwDeactivation)
		{
			this.Visible = false;
			headlineLabel = new Label();
			infoLabel = new Label();
			headlineLabel.AutoSize = true;
			headlineLabel.BackColor = System.Drawing.Color.Transparent;
			headlineLabel.Font = Startup2.GetAppState().GetStyle().GetTitleFont();
			headlineLabel.Text = Resources.VwHeadlineText_Deactivation;
			infoLabel.AutoEllipsis = true;
			infoLabel.BackColor = System.Drawing.Color.Transparent;
			infoLabel.UseMnemonic = false;
			infoLabel.Font = Startup2.GetAppState().GetStyle().GetTextFont();
			// As on the activation info view, a disabled update mode shows the warning instead.
			if (Startup2.GetAppState().GetActivationState().Update == ActivationState.UpdateMode.Disabled)
			{
				infoLabel.ForeColor = Startup2.GetAppState().GetStyle().GetWarningColor();
				infoLabel.Text = Resources.VwText_DocProductDeActivationNotPossible;
			}
			else
			{
				infoLabel.ForeColor = Startup2.GetAppState().GetStyle().GetTextColor();
				infoLabel.Text = Resources.VwText_DocProductDeActivation;
			}
			this.Controls.Add(infoLabel);
			this.Controls.Add(headlineLabel);
			this.SizeChanged += new EventHandler(this.View_SizeChanged);
			LayoutControls();
		}

		internal void LayoutControls()
		{
			int margin = Startup2.GetAppState().GetStyle().Margin;
			headlineLabel.Left = margin;
			headlineLabel.Top = margin;
			infoLabel.Left = margin;
			infoLabel.Top = Startup2.GetAppState().GetStyle().GetContentTop();
			infoLabel.Width = this.ClientSize.Width - (2 * margin);
			infoLabel.Height = this.ClientSize.Height - infoLabel.Top - 5;
		}

		private void View_SizeChanged(object sender, EventArgs e)
		{
			LayoutControls();
		}
	}
}
