using System;


using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Editions;
using InetAccess;
using Labels;
using Launcher;
using Licensing3;
using InetWorkers;
namespace miroTor
{
	public class LmPage_SetupActivationSupportInfos : LmPage
	{
		public LmPage_SetupActivationSupportInfos()
		{
			this.InitializeComponent();
			this.m_labelText.LabelTextAlign = ContentAlignment.TopLeft;
		}

		// The handlers stay registered after the page is disposed; a refresh then does nothing.
		internal void RefreshOnUiThread()
		{
			if (!base.IsHandleCreated)
				return;
			base.Invoke(new MethodInvoker(this.OnRefresh));
		}

		internal override void DoUpdatePage()
		{
			string text = "";
			switch (Startup2.GetProductManager().GetLicenseManager().GetState())
			{
			case LicenseManager2.LicenseState.Processing:
				text += Environment.NewLine;
				text = miroTor.Properties.Resources.SetupActivationSupportInfoText_Processing;
				break;
			case LicenseManager2.LicenseState.LicensedNotAll:
				text = miroTor.Properties.Resources.SetupActivationSupportInfoText_First;
				switch (Startup2.GetProductManager().GetInetAccessChecker().GetState())
				{
				case InetAccessChecker.AccessState.Unknown:
					text += Environment.NewLine;
					text = text + "• " + miroTor.Properties.Resources.SetupActivationSupportInfoText_ActivationWithKey;
					break;
				case InetAccessChecker.AccessState.Offline:
					text += Environment.NewLine;
					text = text + "• " + miroTor.Properties.Resources.SetupActivationSupportInfoText_ActivationWithKey;
					break;
				case InetAccessChecker.AccessState.NotConfigured:
					text += Environment.NewLine;
					text = text + "• " + miroTor.Properties.Resources.SetupActivationSupportInfoText_CfgInternat;
					break;
				case InetAccessChecker.AccessState.Online:
					break;
				}
				if (Startup2.GetProductManager().GetLicenseManager().GetStatus() == LicenseManager2.LicenseCheckResult.EditionsNotAll)
				{
					text += Environment.NewLine;
					text = text + "• " + miroTor.Properties.Resources.SetupActivationSupportInfoText_EditionsNotAllMulti;
				}
				if (Startup2.GetProductManager().GetStatusIndicator().GetLicenseType() == EditionKind.Network)
				{
					text += Environment.NewLine;
					text = text + "• " + miroTor.Properties.Resources.SetupActivationSupportInfoText_CfgNw;
				}
				else
				{
					if (Startup2.GetProductManager().GetStatusIndicator().GetAccessState() != NetworkAccess.MonpQvRnk1ukiZ8Xce.NetworkAccessState.Ok)
					{
						text += Environment.NewLine;
						text = text + "• " + miroTor.Properties.Resources.SetupActivationSupportInfoText_CfgNwOther;
					}
				}
				if (Startup2.GetProductManager().GetInetAccessChecker().GetState() == InetAccessChecker.AccessState.NotConfigured)
				{
					text += Environment.NewLine;
					text += Environment.NewLine;
					text += miroTor.Properties.Resources.SetupActivationSupportInfoText_Remark;
					text += Environment.NewLine;
					text = text + "- " + miroTor.Properties.Resources.SetupActivationSupportInfoText_NoActivationPossible;
				}
				break;
			case LicenseManager2.LicenseState.LicensedAll:
				if (Startup2.GetProductManager().GetLicenseManager().GetStatus() == LicenseManager2.LicenseCheckResult.EditionsNotAll)
				{
					text += miroTor.Properties.Resources.SetupActivationSupportInfoText_Remark;
					text += Environment.NewLine;
					text = text + "- " + miroTor.Properties.Resources.SetupActivationSupportInfoText_EditionsNotAll2;
				}
				break;
			}
			this.m_labelText.Text = text;
		}

		private void LmPage_SetupActivationSupportInfos_Load(object sender, EventArgs e)
		{
			this.m_labelText.Text = "";
			this.DoUpdatePage();
			Startup2.GetProductManager().GetLicenseManager().AddStartHandler(new BaseInetWorker.Callback(this.RefreshOnUiThread));
			Startup2.GetProductManager().GetLicenseManager().AddEndHandler(new BaseInetWorker.Callback(this.RefreshOnUiThread));
			Startup2.GetProductManager().GetInetAccessChecker().AddPostHook(new BaseInetWorker.Callback(this.RefreshOnUiThread));
		}

		private void LmPage_SetupActivationSupportInfos_Scroll(object sender, ScrollEventArgs e)
		{
			this.Invalidate();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.m_labelText = new StyledLabel();
			base.SuspendLayout();
			this.m_labelText.AutoSize = true;
			this.m_labelText.Dock = DockStyle.Top;
			this.m_labelText.Font = new Font("Segoe UI", 9.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.m_labelText.Location = new Point(0, 0);
			this.m_labelText.Name = "m_labelText";
			this.m_labelText.Padding = new System.Windows.Forms.Padding(4);
			this.m_labelText.Size = new Size(161, 26);
			this.m_labelText.TabIndex = 0;
			this.m_labelText.Text = "agentTextLabel";
			this.m_labelText.TextAlign = ContentAlignment.MiddleLeft;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.AutoScroll = true;
			base.Controls.Add(this.m_labelText);
			base.DoubleBuffered = true;
			base.Name = "LmPage_SetupActivationSupportInfos";
			base.Size = new Size(361, 81);
			base.Load += new EventHandler(this.LmPage_SetupActivationSupportInfos_Load);
			base.Scroll += new ScrollEventHandler(this.LmPage_SetupActivationSupportInfos_Scroll);
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void OnRefresh()
		{
			this.DoUpdatePage();
		}

		private IContainer components;

		private StyledLabel m_labelText;
	}
}
