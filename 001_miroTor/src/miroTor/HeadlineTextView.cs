namespace miroTor
{
	using System;
	using System.Windows.Forms;
	using Launcher;

	/// <summary>
	/// A view that shows a headline and one informational text below it, laid out like the
	/// activation info views.
	/// </summary>
	internal class HeadlineTextView : ViewBase
	{
		private Label headlineLabel;
		/// <summary>
		/// Protected, so derived views can change the text after construction.
		/// </summary>
		protected Label infoLabel;

		internal HeadlineTextView(View idView, string headline, string text) : base(idView)
		{
			this.Visible = false;
			headlineLabel = new Label();
			infoLabel = new Label();
			headlineLabel.AutoSize = true;
			headlineLabel.BackColor = System.Drawing.Color.Transparent;
			headlineLabel.Font = Startup2.GetAppState().GetStyle().GetTitleFont();
			headlineLabel.Text = headline;
			// AutoEllipsis shortens long text with an ellipsis to fit the fixed bounds that
			// LayoutControls sets.
			infoLabel.AutoEllipsis = true;
			infoLabel.BackColor = System.Drawing.Color.Transparent;
			// With mnemonics off, an ampersand in the text is shown as written and does not mark
			// an access key.
			infoLabel.UseMnemonic = false;
			infoLabel.ForeColor = Startup2.GetAppState().GetStyle().GetTextColor();
			infoLabel.Font = Startup2.GetAppState().GetStyle().GetTextFont();
			infoLabel.Text = text;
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
			// The text reaches down to 5 pixels above the bottom edge of the view.
			infoLabel.Height = this.ClientSize.Height - infoLabel.Top - 5;
		}

		private void View_SizeChanged(object sender, EventArgs e)
		{
			LayoutControls();
		}
	}
}
