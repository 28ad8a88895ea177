/*
 * Dialog offering Retry or Abort after a failed download, with its layout and texts loaded from
 * the form's resources. The label color and the diagonal background gradient come from the theme
 * settings of the shared app state.
 */
using Microsoft.Win32;
using System.ComponentModel;
using System.Drawing;
using System.Management;
using System.Resources;
using System.Security.Principal;
using System.Security.Permissions;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
    
namespace miroTor
{
	public class SelectDownloadErrorAction : System.Windows.Forms.Form
	{
		#region Zustand
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button NewOnlineUpdateDialogCancel;
		private System.Windows.Forms.Button NewOnlineUpdateDialogRetry;
		internal System.Windows.Forms.Label MessageLabel;
		#endregion Zustand
		
		#region Initialize Windows Form Designer

		/// <summary>
		/// Builds the two buttons and the label; Cancel returns Abort and Retry returns Retry as
		/// the dialog result, which closes the form when it is shown modally.
		/// </summary>
		private void  InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectDownloadErrorAction));
			this.NewOnlineUpdateDialogCancel = new System.Windows.Forms.Button();
			this.NewOnlineUpdateDialogRetry = new System.Windows.Forms.Button();
			this.MessageLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// NewOnlineUpdateDialogCancel
			// 
			this.NewOnlineUpdateDialogCancel.DialogResult = System.Windows.Forms.DialogResult.Abort;
			resources.ApplyResources(this.NewOnlineUpdateDialogCancel, "NewOnlineUpdateDialogCancel");
			this.NewOnlineUpdateDialogCancel.Name = "NewOnlineUpdateDialogCancel";
			this.NewOnlineUpdateDialogCancel.UseVisualStyleBackColor = true;
			// 
			// NewOnlineUpdateDialogRetry
			// 
			this.NewOnlineUpdateDialogRetry.DialogResult = System.Windows.Forms.DialogResult.Retry;
			resources.ApplyResources(this.NewOnlineUpdateDialogRetry, "NewOnlineUpdateDialogRetry");
			this.NewOnlineUpdateDialogRetry.Name = "NewOnlineUpdateDialogRetry";
			this.NewOnlineUpdateDialogRetry.UseVisualStyleBackColor = true;
			// 
			// Label_Message
			// 
			resources.ApplyResources(this.MessageLabel, "Label_Message");
			this.MessageLabel.BackColor = System.Drawing.Color.Transparent;
			this.MessageLabel.Name = "Label_Message";
			// 
			// SelectDownloadErrorAction
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.MessageLabel);
			this.Controls.Add(this.NewOnlineUpdateDialogRetry);
			this.Controls.Add(this.NewOnlineUpdateDialogCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "SelectDownloadErrorAction";
			this.ResumeLayout(false);
		}
		#endregion Initialize Windows Form Designer

		#region Konstruktion
		public SelectDownloadErrorAction()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			this.components = null;
			// Must run before the next line, which reads the MessageLabel created here.
			InitializeComponent();
			MessageLabel.ForeColor = Launcher.Startup2.GetAppState().GetThemeSettings().GetTextColor();
		}
		#endregion Konstruktion

		#region Methoden (protected)
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			
			Rectangle rc = new Rectangle(0, 0, this.ClientSize.Width, this.ClientSize.Height);
			// Skips painting at zero width or height, where a gradient brush over an empty
			// rectangle would throw.
			if (this.ClientSize.Width != 0 && this.ClientSize.Height != 0) {
				System.Drawing.Drawing2D.LinearGradientBrush brIso = new System.Drawing.Drawing2D.LinearGradientBrush(rc, Launcher.Startup2.GetAppState().GetThemeSettings().GetGradientStartColor(), Launcher.Startup2.GetAppState().GetThemeSettings().GetGradientEndColor(), System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal);
				e.Graphics.FillRectangle(brIso, 0, 0, this.ClientSize.Width, this.ClientSize.Height);
			}
		}
		/// <summary>
		/// Bereinigen aller verwendeten Ressourcen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion Methoden
	}
}
