using System;


using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Labels;
using Launcher;
using Licensing3;
using InetWorkers;
namespace miroTor
{
	public class LmPage_StatesProducts : LmPage
	{
		public LmPage_StatesProducts()
		{
			this.InitializeComponent();
			Startup2.GetProductManager().GetLicenseManager().AddStartHandler(new BaseInetWorker.Callback(this.RequestStatusRefresh));
			Startup2.GetProductManager().GetLicenseManager().AddEndHandler(new BaseInetWorker.Callback(this.RequestProductsRefresh));
		}

		// Before the window handle exists a refresh is skipped, since Load updates the page.
		internal void RequestStatusRefresh()
		{
			if (!base.IsHandleCreated)
				return;
			base.Invoke(new MethodInvoker(this.OnStatusRefresh));
		}

		internal void RequestProductsRefresh()
		{
			if (!base.IsHandleCreated)
				return;
			base.Invoke(new MethodInvoker(this.OnProductsRefresh));
		}

		internal override void DoUpdatePage()
		{
			switch (Startup2.GetProductManager().GetLicenseManager().GetState())
			{
			case LicenseManager2.LicenseState.OnlyInstalled:
				this.m_label1.Text = miroTor.Properties.Resources.StateProductsOnlyInstallation;
				this.m_label1.ForeColor = Startup2.GetAppState().GetColorScheme().GetOkColor();
				this.StatusIcon.Visible = true;
				return;
			case LicenseManager2.LicenseState.LicensedNotAll:
				this.m_label1.Text = miroTor.Properties.Resources.StateProductsLicensedNotAll;
				this.m_label1.ForeColor = Startup2.GetAppState().GetColorScheme().GetWarningColor();
				this.StatusIcon.Visible = false;
				return;
			case LicenseManager2.LicenseState.LicensedAll:
				this.m_label1.Text = miroTor.Properties.Resources.StateProductsLicensedAll;
				this.m_label1.ForeColor = Startup2.GetAppState().GetColorScheme().GetOkColor();
				this.StatusIcon.Visible = true;
				return;
			case LicenseManager2.LicenseState.NotInstalled:
				this.m_label1.Text = miroTor.Properties.Resources.StateProductsLicensedNoSel;
				this.m_label1.Text = miroTor.Properties.Resources.StateProductsNoInstallation;
				this.StatusIcon.Visible = false;
				return;
			case LicenseManager2.LicenseState.Processing:
				this.m_label1.Text = miroTor.Properties.Resources.StateProductsProcessing;
				this.m_label1.ForeColor = Startup2.GetAppState().GetColorScheme().GetInfoColor();
				return;
			case LicenseManager2.LicenseState.OnlyFreeware:
				this.m_label1.Text = miroTor.Properties.Resources.StateProductsOnlyFreeware;
				this.m_label1.ForeColor = Startup2.GetAppState().GetColorScheme().GetOkColor();
				this.StatusIcon.Visible = true;
				return;
			default:
				return;
			}
		}

		private void LmPage_StatesProducts_Load(object sender, EventArgs e)
		{
			this.DoUpdatePage();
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
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(LmPage_StatesProducts));
			this.m_label0 = new StyledLabel();
			this.m_label1 = new StyledLabel();
			this.StatusIcon = new PictureBox();
			((ISupportInitialize)this.StatusIcon).BeginInit();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.m_label0, "m_label0");
			this.m_label0.ImageKey = miroTor.Properties.Resources.String2;
			this.m_label0.Name = "m_label0";
			componentResourceManager.ApplyResources(this.m_label1, "m_label1");
			this.m_label1.ImageKey = miroTor.Properties.Resources.String2;
			this.m_label1.Name = "m_label1";
			componentResourceManager.ApplyResources(this.StatusIcon, "picGr0");
			this.StatusIcon.Image = miroTor.Properties.Resources.nav_plain_green;
			this.StatusIcon.Name = "picGr0";
			this.StatusIcon.TabStop = false;
			componentResourceManager.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.StatusIcon);
			base.Controls.Add(this.m_label1);
			base.Controls.Add(this.m_label0);
			base.Name = "LmPage_StatesProducts";
			base.Load += new EventHandler(this.LmPage_StatesProducts_Load);
			((ISupportInitialize)this.StatusIcon).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void OnStatusRefresh()
		{
			this.DoUpdatePage();
		}

		private void OnProductsRefresh()
		{
			this.DoUpdatePage();
		}

		private IContainer components;

		private StyledLabel m_label0;

		private StyledLabel m_label1;

		internal PictureBox StatusIcon;
	}
}
