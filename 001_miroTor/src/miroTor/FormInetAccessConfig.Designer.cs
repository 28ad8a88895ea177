using System;


using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Security;
using System.Windows.Forms;
namespace miroTor
{
	public class FormInetAccessConfig : Form
	{
		public FormInetAccessConfig()
		{
			this.InitializeComponent();
			this.InternetOptionsPage = new LmPage_InternetOptions(true);
			this.InternetOptionsPage.AutoScroll = false;
			base.Controls.Add(this.InternetOptionsPage);
		}

		private void FormInetAccessConfig_SizeChanged(object sender, EventArgs e)
		{
		}

		private void FormInetAccessConfig_Load(object sender, EventArgs e)
		{
			this.ClientSize = this.InternetOptionsPage.Size;
			this.InternetOptionsPage.Visible = true;
		}

		private void FormInetAccessConfig_ResizeBegin(object sender, EventArgs e)
		{
			base.SuspendLayout();
		}

		private void FormInetAccessConfig_ResizeEnd(object sender, EventArgs e)
		{
			base.ResumeLayout();
			if (this.InternetOptionsPage != null)
			{
				this.InternetOptionsPage.Size = this.ClientSize;
			}
		}

		private void FormInetAccessConfig_Resize(object sender, EventArgs e)
		{
			if (this.InternetOptionsPage != null)
			{
				this.InternetOptionsPage.Size = this.ClientSize;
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
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(FormInetAccessConfig));
			base.SuspendLayout();
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.AutoScroll = true;
			this.ClientSize = new Size(566, 481);
			base.DoubleBuffered = true;
			this.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			this.MinimumSize = new Size(300, 520);
			base.Name = "FormInetAccessConfig";
			base.StartPosition = FormStartPosition.Manual;
			this.Text = "Proxy-Server";
			base.Load += new EventHandler(this.FormInetAccessConfig_Load);
			base.ResizeBegin += new EventHandler(this.FormInetAccessConfig_ResizeBegin);
			base.ResizeEnd += new EventHandler(this.FormInetAccessConfig_ResizeEnd);
			base.SizeChanged += new EventHandler(this.FormInetAccessConfig_SizeChanged);
			base.Resize += new EventHandler(this.FormInetAccessConfig_Resize);
			base.ResumeLayout(false);
		}

		internal LmPage_InternetOptions InternetOptionsPage;

		private IContainer components;
	}
}
