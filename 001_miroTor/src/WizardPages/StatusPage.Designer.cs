namespace WizardPages
{
	internal class StatusPage : miroTor.LmPage
	{
		private LicenceActivation.LicenceActivator licence;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblMessage;

		internal StatusPage(LicenceActivation.LicenceActivator e)
		{
			this.components = null;
			this.licence = e;
			this.InitializeComponent();
			this.lblMessage.ForeColor = Launcher.Startup2.GetAppState().GetStyle().GetTextColor();
			this.lblMessage.Font = Launcher.Startup2.GetAppState().GetStyle().GetTextFont();
		}

		public override miroTor.LmPage.PageType IsPage
		{
			get
			{
				return miroTor.LmPage.PageType.Res;
			}
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
		}

	//-----------------------------------------------------------------------------------------
		private void LayoutMessage()
		{
			this.lblMessage.Top = 30;
			this.lblMessage.Left = 30;
			this.lblMessage.Width = this.ClientSize.Width - 60;
			this.lblMessage.Height = this.ClientSize.Height - 60;
		}

		private void StatusPage_ClientSizeChanged(object e, System.EventArgs o)
		{
			this.LayoutMessage();
		}
	//-----------------------------------------------------------------------------------------
		internal override void DoUpdate()
		{
			this.lblMessage.Text = this.licence.MessageText;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblMessage = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblMessage
			// 
			this.lblMessage.AutoEllipsis = true;
			this.lblMessage.Font = new System.Drawing.Font(ResourceStrings.StringTable.Get(28532), 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.lblMessage.Location = new System.Drawing.Point(38, 24);
			this.lblMessage.Name = ResourceStrings.StringTable.Get(28722);
			this.lblMessage.Size = new System.Drawing.Size(46, 18);
			this.lblMessage.TabIndex = 0;
			this.lblMessage.Text = ResourceStrings.StringTable.Get(28756);
			this.lblMessage.UseMnemonic = false;
			// 
			// StatusPage
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.lblMessage);
			this.Name = ResourceStrings.StringTable.Get(34758);
			this.Size = new System.Drawing.Size(651, 222);
			this.ClientSizeChanged += new System.EventHandler(this.StatusPage_ClientSizeChanged);
			this.ResumeLayout(false);
		}
	}
}
