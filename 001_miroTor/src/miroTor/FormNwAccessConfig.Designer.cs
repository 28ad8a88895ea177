using System;


using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Security.Permissions;
using System.Windows.Forms;
namespace miroTor
{
	public class FormNwAccessConfig : Form
	{
		public FormNwAccessConfig()
		{
			this.InitializeComponent();
			this.m_TabPage_NOpt = new LmPage_NetworkAccessOptions(true);
			this.m_TabPage_NOpt.AutoScroll = false;
			base.Controls.Add(this.m_TabPage_NOpt);
		}

		private void FormNwAccessConfig_SizeChanged(object sender, EventArgs e)
		{
		}

		private void FormNwAccessConfig_Load(object sender, EventArgs e)
		{
			this.ClientSize = this.m_TabPage_NOpt.Size;
			this.m_TabPage_NOpt.Visible = true;
		}

		private void FormNwAccessConfig_ResizeBegin(object sender, EventArgs e)
		{
			base.SuspendLayout();
		}

		private void FormNwAccessConfig_ResizeEnd(object sender, EventArgs e)
		{
			base.ResumeLayout();
			if (this.m_TabPage_NOpt != null)
			{
				this.m_TabPage_NOpt.Size = this.ClientSize;
			}
		}

		private void FormNwAccessConfig_Resize(object sender, EventArgs e)
		{
			if (this.m_TabPage_NOpt != null)
			{
				this.m_TabPage_NOpt.Size = this.ClientSize;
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
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(FormNwAccessConfig));
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.DoubleBuffered = true;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "FormNwAccessConfig";
			base.Load += new EventHandler(this.FormNwAccessConfig_Load);
			base.ResizeBegin += new EventHandler(this.FormNwAccessConfig_ResizeBegin);
			base.ResizeEnd += new EventHandler(this.FormNwAccessConfig_ResizeEnd);
			base.SizeChanged += new EventHandler(this.FormNwAccessConfig_SizeChanged);
			base.Resize += new EventHandler(this.FormNwAccessConfig_Resize);
			base.ResumeLayout(false);
		}

		internal LmPage_NetworkAccessOptions m_TabPage_NOpt;

		private IContainer components;
	}
}
