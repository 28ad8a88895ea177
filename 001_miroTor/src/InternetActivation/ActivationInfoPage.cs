/*
 * Shows the first, text-only page of the internet activation flow. It takes its colour and font
 * from the application style and sizes its single label so it fills the page inside a margin on
 * every side. The label is re-laid out each time the client size changes.
 */
using System;
using System.Windows.Forms;
using miroTor;
using Launcher;
using LicenceActivation;
using ResourceStrings;

namespace InternetActivation
{
	internal class ActivationInfoPage : LmPage
	{
		#region Constructor/Destructor/プロパティ

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lbText;
		
		internal ActivationInfoPage(LicenceActivator	oCustLicType) 
		{
			InitializeComponent();

			lbText.ForeColor=Startup2.GetAppState().GetStyle().GetForeColor();
			lbText.Text=miroTor.Properties.Resources.VwText_Doc_InetAct;
			lbText.Font=Startup2.GetAppState().GetStyle().GetFont();
			CornerRadius=20;

		}

		//**ページNo
		public override LmPage.PageType IsPage
		{
			get{return LmPage.PageType.ActInfoFirst;}
		}

		#endregion
		

		#region Event processing

		//画面更新処理
		private void LayoutText()
		{
			// The style margin is used on all four sides. For example, margin 10 on a 400×300
			// client gives a label at (10,10) of size 380×280.
			int textLeft=Startup2.GetAppState().GetStyle().TextMargin;
			lbText.Top=textLeft;
			lbText.Left=textLeft;
			lbText.Width = this.ClientSize.Width-2*textLeft;
			lbText.Height = this.ClientSize.Height-2*textLeft;
		}

		private void OnClientSizeChanged(object sender, System.EventArgs e)
		{
			LayoutText();
		}

		#endregion


		#region クローズの処理
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivationInfoPage));
			this.lbText = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lbText
			// 
			resources.ApplyResources(this.lbText, StringTable.GetString(33078));
			this.lbText.AutoEllipsis = true;
			this.lbText.ImageKey = miroTor.Properties.Resources.String1;
			this.lbText.Name = StringTable.GetString(33078);
			this.lbText.UseMnemonic = false;
			resources.ApplyResources(this, StringTable.GetString(24858));
			this.Controls.Add(this.lbText);
			this.Name = StringTable.GetString(33124);
			this.ClientSizeChanged += new System.EventHandler(this.OnClientSizeChanged);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
