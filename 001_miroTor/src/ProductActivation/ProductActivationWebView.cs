/*
 * Hosts the product activation web view, giving the base class its view identifier and an
 * activation kind; the one-argument constructor uses online activation.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using miroTor;

namespace ProductActivation
{
	class ProductActivationWebView : miroTor.VwProdActiv_WebWizardN
	{
		private System.ComponentModel.IContainer components = null;
		
		public ProductActivationWebView(ExitControls.IExitControls exitControls)
			: base(ViewBase.View.VwProdActiv_Web, false, exitControls, LicenceActivation.LicenceActivator.ActivationKind.Online)
		{
			InitializeComponent();
		}
		
		public ProductActivationWebView(ExitControls.IExitControls exitControls, LicenceActivation.LicenceActivator.ActivationKind activationKind)
			: base(ViewBase.View.VwProdActiv_Web, false, exitControls, activationKind)
		{
			InitializeComponent();
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Suspends layout while it sets a transparent background, the name and the resources, then
		/// resumes and lays out once.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProductActivationWebView));
			this.SuspendLayout();
			this.BackColor = System.Drawing.Color.Transparent;
			this.Name = ResourceStrings.StringTable.Cjvtf0fWIq(24824);
			resources.ApplyResources(this, ResourceStrings.StringTable.Cjvtf0fWIq(24858));
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
