namespace miroTor
{
	using System;
	using System.Windows.Forms;
	using miroTor;
	using miroTor.Properties;
	using Launcher;

	/// <summary>
	/// Product updates. Startup stops with a message before this view when it is the start view.
	/// </summary>
	internal class ViewProductUpdates : ViewBase
	{
		private Label headlineLabel;
		private Label infoLabel;

		public ViewProductUpdates() : base(View.VwProductUpdates)
		{
			this.Visible = false;
			headlineLabel = new Label();
			infoLabel = new Label();
			headlineLabel.AutoSize = true;
			headlineLabel.BackColor = System.Drawing.Color.Transparent;
			headlineLabel.Font = Startup2.GetAppState().GetStyle().GetTitleFont();
			headlineLabel.Text = Resources.TreeText_Updates;
			infoLabel.AutoEllipsis = true;
			infoLabel.BackColor = System.Drawing.Color.Transparent;
			infoLabel.UseMnemonic = false;
			infoLabel.ForeColor = Startup2.GetAppState().GetStyle().GetTextColor();
			infoLabel.Font = Startup2.GetAppState().GetStyle().GetTextFont();
			infoLabel.Text = Resources.UpdProdMsgText_NoUpdates;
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
