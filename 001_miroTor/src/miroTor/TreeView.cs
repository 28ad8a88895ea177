/*
 * Hosts a LicenseTreePanel in a view, keeps it inset from the client area on resize, and passes
 * view activation and selection calls through to it. RecreateTree swaps in a new panel built on
 * the same frame and gives it the sizing a resize would give.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using LicenseActivationUi;

namespace miroTor
{
	public class TreeView : ViewBase
	{
		LicenseTreePanel tvCtrl;
		internal miroTorMainFrame Frame;

		public TreeView(miroTorMainFrame mf)
		{
			Frame = mf;
			tvCtrl = new LicenseTreePanel(Frame);
			tvCtrl.Visible = true;
			this.InitializeComponent();

			tvCtrl.RecalculateLayout();
			this.Controls.Add(tvCtrl);
		}

		private void TreeView_SizeChanged(object sender, EventArgs e)
		{
			tvCtrl.Top = 5;
			// Inset 5 pixels on the right and 15 at the bottom, so a 300x200 client area gives a
			// 295x185 panel.
			tvCtrl.Width = ClientSize.Width - 5;
			tvCtrl.Height = ClientSize.Height - 15;
		}

		internal void ShowView(View view)
		{
			tvCtrl.ActivateView(view);
		}

		internal void RecreateTree()
		{
			tvCtrl.Visible = false;
			this.Controls.Remove(tvCtrl);
			tvCtrl = new LicenseTreePanel(Frame);
			this.Controls.Add(tvCtrl);
			// A swapped-in panel raises no SizeChanged here, so it is sized directly.
			tvCtrl.Top = 5;
			tvCtrl.Width = ClientSize.Width - 5;
			tvCtrl.Height = ClientSize.Height - 15;
			tvCtrl.Visible = true;
			tvCtrl.RecalculateLayout();
		}

		internal void ClearView(View view)
		{
			tvCtrl.SelectView(view);
		}

		// Component Designer generated code
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing
				&& components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			// 
			// TreeView
			// 
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "TreeView";
			this.SizeChanged += new System.EventHandler(this.TreeView_SizeChanged);
			this.ResumeLayout(false);
		}
	}
}
