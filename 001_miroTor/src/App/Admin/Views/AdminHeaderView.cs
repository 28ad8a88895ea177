namespace App.Admin.Views
{
	using System;
	using System.Windows.Forms;
	using miroTor;
	using miroTor.Properties;
	using Launcher;

	/// <summary>
	/// Overview of the administration group.
	/// </summary>
	internal class AdminHeaderView : ViewBase
	{
		private Label headlineLabel;
		private Label infoLabel;

		public AdminHeaderView() : base(View.VwAdmin)
		{
			this.Visible = false;
			headlineLabel = new Label();
			infoLabel = new Label();
			headlineLabel.AutoSize = true;
			headlineLabel.BackColor = System.Drawing.Color.Transparent;
			headlineLabel.Font = Startup2.GetAppState().GetStyle().GetTitleFont();
			headlineLabel.Text = Resources.ViewHeadlineText_Admin;
			infoLabel.AutoEllipsis = true;
			infoLabel.BackColor = System.Drawing.Color.Transparent;
			infoLabel.UseMnemonic = false;
			infoLabel.ForeColor = Startup2.GetAppState().GetStyle().GetTextColor();
			infoLabel.Font = Startup2.GetAppState().GetStyle().GetTextFont();
			infoLabel.Text = Resources.VwText_DocAdmin;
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
