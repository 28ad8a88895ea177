using System;


using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using ExitControls;
using LicenceActivation;
using ProductActivation;
namespace LicenseAgent
{
	internal class HostForm : Form, IExitControls
	{
		internal HostForm(LicenceActivator.ActivationKind activationKind)
		{
			this.InitializeComponent();
			this.m_ELmPage = new ProductActivationWebView(this, activationKind);
			base.Controls.Add(this.m_ELmPage);
		}

		void IExitControls.SetStateExitControls(bool state)
		{
		}

		void IExitControls.LmClose()
		{
		}

		private void FormSetupActivAgent_Load(object sender, EventArgs e)
		{
			this.ClientSize = this.m_ELmPage.Size;
			this.m_ELmPage.Visible = true;
		}

		private void FormSetupActivAgent_Resize(object sender, EventArgs e)
		{
			if (this.m_ELmPage != null)
			{
				this.m_ELmPage.Size = this.ClientSize;
			}
		}

		private void FormSetupActivAgent_ResizeBegin(object sender, EventArgs e)
		{
			base.SuspendLayout();
		}

		private void FormSetupActivAgent_ResizeEnd_1(object sender, EventArgs e)
		{
			base.ResumeLayout();
			if (this.m_ELmPage != null)
			{
				this.m_ELmPage.Size = this.ClientSize;
			}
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
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(HostForm));
			base.SuspendLayout();
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(438, 278);
			this.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			base.Name = "FormSetupActivAgent";
			base.StartPosition = FormStartPosition.Manual;
			this.Text = "Установка и активация";
			base.Load += new EventHandler(this.FormSetupActivAgent_Load);
			base.ResizeBegin += new EventHandler(this.FormSetupActivAgent_ResizeBegin);
			base.ResizeEnd += new EventHandler(this.FormSetupActivAgent_ResizeEnd_1);
			base.Resize += new EventHandler(this.FormSetupActivAgent_Resize);
			base.ResumeLayout(false);
		}

		private ProductActivationWebView m_ELmPage;

		private IContainer components;
	}
}
