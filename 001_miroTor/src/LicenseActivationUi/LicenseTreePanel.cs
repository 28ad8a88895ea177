/*
 * Hosts the license navigation tree in a user control that scrolls its rows by hand, with two
 * picture buttons and the mouse wheel. The constructor builds fixed top-level LicenseTreeNode rows
 * whose branches depend on the activation mode, the connection state and the server mode, then
 * configures every node. RecalculateLayout measures the tree into contentHeight, clamps
 * scrollOffset and calls PositionNodes to set each row's Top. The scroll handlers change
 * scrollOffset and reposition, and the three view methods forward to the first top-level node that
 * holds the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;


namespace LicenseActivationUi {
	#pragma warning disable 168, 219

	internal partial class LicenseTreePanel : System.Windows.Forms.UserControl {
		/// <summary>
		/// Pixels moved per scroll-button click.
		/// </summary>
		private const int ScrollStep = 64;

		internal List<LicenseTreeNode> nodes;
		private PictureBox upButton;
		private PictureBox downButton;
		/// <summary>
		/// Total height from the last RecalculateLayout, which the scroll handlers read between
		/// recalculations.
		/// </summary>
		private int contentHeight = 0;
		/// <summary>
		/// The y of the first row: 5 as a top margin when the content fits, and negative once rows
		/// scroll up.
		/// </summary>
		private int scrollOffset = 0;

		internal Color accentColor;
		internal Color secondaryColor;

		public LicenseTreePanel(miroTor.miroTorMainFrame mainFrame) {
			accentColor = Launcher.Startup2.GetAppState().GetStyle().GetAccentTint();
			secondaryColor = Launcher.Startup2.GetAppState().GetStyle().GetSecondaryTint();
			
			// False for Internal mode and true for any other mode. The value becomes the initial
			// expanded state of the Product activation and Administration groups.
			bool isThirdParty = Launcher.Startup2.GetAppState().GetActivationState().Mode == Activation.ActivationState.ActivationMode.Internal? false: true;
			this.Visible = false;

			this.contentHeight = 0;
			this.scrollOffset = 0;

			//VIEW STACK
			nodes = new List<LicenseTreeNode>();
			LicenseTreeNode pg;
			LicenseTreeNode tmp;

			this.SuspendLayout();

			this.SizeChanged += new EventHandler(OnSizeChanged);
			this.MouseWheel += new MouseEventHandler(this.OnMouseWheel);
			
			//UP
			upButton = new PictureBox();
			upButton.Visible = false;
			upButton.Image = miroTor.Properties.Resources.navigate_close;
			// Placed from bounds before sizing. OnSizeChanged moves both buttons to the right
			// edge.
			upButton.Location = new Point(Top, Right - 14);
			upButton.Size = new Size(16, 16);
			upButton.SizeMode = PictureBoxSizeMode.StretchImage;
			upButton.MouseClick += new MouseEventHandler(this.OnUpButtonClick);
			upButton.MouseDoubleClick += new MouseEventHandler(this.OnUpButtonClick);
			this.Controls.Add(upButton);

			//DOWN
			downButton = new PictureBox();
			downButton.Visible = false;
			downButton.Image = miroTor.Properties.Resources.navigate_open;
			downButton.Location = new Point(Bottom - 14, Right - 14);
			downButton.Size = new Size(16, 16);
			downButton.SizeMode = PictureBoxSizeMode.StretchImage;
			downButton.MouseClick += new MouseEventHandler(this.OnDownButtonClick);
			downButton.MouseDoubleClick += new MouseEventHandler(this.OnDownButtonClick);
			this.Controls.Add(downButton);

			//Licenses
			nodes.Add(new LicenseTreeNode(miroTor.Properties.Resources.TreeText_ViewProductLicences, 0, false, this, miroTor.ViewBase.View.VwProductLicences,mainFrame));

			//Product activation
			nodes.Add(pg = new LicenseTreeNode(miroTor.Properties.Resources.TreeText_ViewProductActivation, 0, isThirdParty, this, miroTor.ViewBase.View.VwProdActiv_InfoView,mainFrame));
			// Activation sub-pages are added only when the status indicator reports Local.
			// Otherwise the group has no children and acts as a leaf.
			if (Launcher.Startup2.GetProductManager().GetStatusIndicator().State == talveNia.Licensing.ConnectionState.Local) 
			{
				pg.AddChild(new LicenseTreeNode(miroTor.Properties.Resources.TreeText_Internet, 1, false, this, miroTor.ViewBase.View.VwProdActiv_Web,mainFrame));
				pg.AddChild(tmp = new LicenseTreeNode(miroTor.Properties.Resources.TreeText_Experts, 1, false, this, miroTor.ViewBase.View.VwActivationWithoutWeb,mainFrame));
				tmp.AddChild(new LicenseTreeNode(miroTor.Properties.Resources.TreeText_ExpLicInfo, 2, false, this, miroTor.ViewBase.View.VwExpActivationFileWizard,mainFrame));
				tmp.AddChild(new LicenseTreeNode(miroTor.Properties.Resources.TreeText_ActivateOtherPC, 2, false, this, miroTor.ViewBase.View.VwActivationWithoutWeb_ActivateExternalPC,mainFrame));
				tmp.AddChild(new LicenseTreeNode(miroTor.Properties.Resources.TreeText_ImpLicInfo, 2, false, this, miroTor.ViewBase.View.VwActivationWithoutWeb_ImportActivationFile,mainFrame));
			}

			//Administration
			nodes.Add(pg = new LicenseTreeNode(miroTor.Properties.Resources.TreeText_Administration, 0, isThirdParty, this, miroTor.ViewBase.View.VwAdmin,mainFrame));
			pg.AddChild(tmp = new LicenseTreeNode(miroTor.Properties.Resources.TreeText_InternetOptions, 1, false, this, miroTor.ViewBase.View.VwInternetOptions,mainFrame));
			pg.AddChild(new LicenseTreeNode(miroTor.Properties.Resources.TreeText_NetLicAccess, 1, false, this, miroTor.ViewBase.View.VwAdminNetworkAccessOptions,mainFrame));
			pg.AddChild(tmp = new LicenseTreeNode(miroTor.Properties.Resources.TreeText_NetServer, 1, false, this, miroTor.ViewBase.View.VwAdminNetwork,mainFrame));
			tmp.AddChild(new LicenseTreeNode(miroTor.Properties.Resources.TreeText_NetLicences, 2, false, this, miroTor.ViewBase.View.AdminNetworkLic,mainFrame));
			// Users and service pages exist only when some server mode is set.
			if (Launcher.Startup2.GetProductManager().GetCacheStore().GetServerMode() != talveNia.Network.ServerMode.None) {
				tmp.AddChild(new LicenseTreeNode(miroTor.Properties.Resources.TreeText_NetLicUsers, 2, false, this, miroTor.ViewBase.View.AdminNetworkUsers,mainFrame));
				tmp.AddChild(new LicenseTreeNode(miroTor.Properties.Resources.TreeText_NetService, 2, false, this, miroTor.ViewBase.View.AdminNetworkServiceOptions,mainFrame));
			}
			pg.AddChild(new LicenseTreeNode(miroTor.Properties.Resources.TreeText_CustomerLicenseInformation, 1, false, this, miroTor.ViewBase.View.VwCustLicInfo,mainFrame));

			//Product deactivation
			nodes.Add(pg = new LicenseTreeNode(miroTor.Properties.Resources.TreeText_ProductDeactivation, 0, false, this, miroTor.ViewBase.View.VwDeactivation,mainFrame));
			if (Launcher.Startup2.GetProductManager().GetStatusIndicator().State == talveNia.Licensing.ConnectionState.Local)
			{
				pg.AddChild(new LicenseTreeNode(miroTor.Properties.Resources.TreeText_Internet, 1, false, this, miroTor.ViewBase.View.DeactivationWeb,mainFrame));
				pg.AddChild(tmp = new LicenseTreeNode(miroTor.Properties.Resources.TreeText_Experts, 1, false, this, miroTor.ViewBase.View.VwDeactivationWithoutWeb,mainFrame));
				tmp.AddChild(new LicenseTreeNode(miroTor.Properties.Resources.TreeText_DeactivationExportInfo, 2, false, this, miroTor.ViewBase.View.DeactivationWithoutWeb_ExportFile,mainFrame));
				tmp.AddChild(new LicenseTreeNode(miroTor.Properties.Resources.TreeText_DeactivateOtherPC, 2, false, this, miroTor.ViewBase.View.DeactivationWithoutWeb_ExternalPC,mainFrame));
			}

			// ConfigureNode runs between BeginInit2 and EndInit2 and after the whole tree is
			// built, because it decides leaf or group from each node's children.
			for (int i= 0; (i < nodes.Count); i++) {
				nodes[i].BeginInit2();
			}

			for (int i= 0; (i < nodes.Count); i++) {
				nodes[i].ConfigureNode();
			}

			for (int i= 0; (i < nodes.Count); i++) {
				nodes[i].EndInit2();
			}


			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			this.UpdateStyles();
			this.BackColor = Color.Transparent;
			this.ResumeLayout();
		}

		/// <summary>
		/// Stops at the first top-level node holding the view. Nothing is relaid out, so the
		/// remaining rows keep their places until the next RecalculateLayout.
		/// </summary>
		internal void SetViewVisibility(miroTor.ViewBase.View view, bool visible) {
			bool isFound = false;

			for (int i= 0; ((i < nodes.Count) && (!isFound)); i++) {
				isFound = nodes[i].UpdateViewVisibility(view,visible);
			}
		}

		/// <summary>
		/// Only the first match is expanded and shown. An unknown view changes nothing.
		/// </summary>
		internal void ActivateView(miroTor.ViewBase.View view) {
			bool isFound = false;

			for (int i= 0; ((i < nodes.Count) && (!isFound)); i++) {
				isFound = nodes[i].ActivateViewNode(view);
			}
		}

		internal void SelectView(miroTor.ViewBase.View view) {
			bool isFound = false;

			for (int i= 0; ((i < nodes.Count) && (!isFound)); i++) {
				isFound = nodes[i].SelectViewNode(view);
			}
		}

		private void OnDownButtonClick(object sender, MouseEventArgs e) {
			// Content moves down by at most ScrollStep and stops at 0, so an offset of -100
			// becomes -36 and then 0.
			int dy = (scrollOffset < (-1 * ScrollStep)? ScrollStep: (0 - scrollOffset));
			this.scrollOffset += dy;

			this.PositionNodes();
		}

		private void OnUpButtonClick(object sender, MouseEventArgs e) {
			// dy is how far the content's bottom lies below the panel. With height 300 and content
			// 450, the offset goes 0 → -64 → -128 → -150, where the bottoms line up.
			int dy = (scrollOffset + contentHeight - this.Height);
			this.scrollOffset -= (dy > ScrollStep)? ScrollStep: dy;

			this.PositionNodes();
		}

		/// <summary>
		/// Has no effect while the content fits. Each event moves 4 pixels whatever Delta's size:
		/// wheel-up scrolls while the bottom is below the panel, and wheel-down scrolls while the
		/// top is above it.
		/// </summary>
		private void OnMouseWheel(object sender, MouseEventArgs e) {
			if (this.Height < contentHeight) {
				if (e.Delta > 0) {
					this.scrollOffset -= ((this.scrollOffset + contentHeight) > this.Height? 4: 0);
				} else {
					this.scrollOffset += ((this.scrollOffset < 0)? 4: 0);
				}

				this.PositionNodes();
			}
		}

		/// <summary>
		/// downButton goes to the top-right corner and upButton to the bottom-right, 4 pixels past
		/// flush, before the tree is relaid for the new size.
		/// </summary>
		private void OnSizeChanged(object sender, EventArgs e) {
			downButton.Left = this.Width - upButton.Width;
			downButton.Top = 0;

			upButton.Left = this.Width - downButton.Width;
			upButton.Top = this.Height - downButton.Height + 4;
		
			this.RecalculateLayout();
		}

		/// <summary>
		/// Both buttons show only when the tree is taller than the panel. A tree of exactly equal
		/// height keeps them hidden.
		/// </summary>
		public void UpdateScrollButtons() {
			int yMax = 0;

			//set y MAX value);
			for (int i= 0; (i < nodes.Count); i++) {
				yMax = nodes[i].MeasureHeight(yMax);
			}

			if (yMax > this.Height) {

				upButton.Visible = true;
				downButton.Visible = true;

			} else {

				upButton.Visible = false;
				downButton.Visible = false;
			}
		}

		public void RecalculateLayout() {
			UpdateScrollButtons();

			this.contentHeight = 0;

			//set y MAX value);
			for (int i= 0; (i < nodes.Count); i++) {
				contentHeight = nodes[i].MeasureHeight(contentHeight);
			}

			// A short tree resets to the 5-pixel margin. A tall tree whose bottom sits above the
			// panel's bottom, for example after a collapse, is pulled back: height 300, content
			// 350 and offset -100 become -50.
			if (contentHeight < this.Height) {

				scrollOffset = 5;

			} else if ((scrollOffset + contentHeight) < this.Height) {

				scrollOffset = this.Height - contentHeight;
			}

			this.PositionNodes();
		}

		/// <summary>
		/// Stacks the top-level nodes from scrollOffset. LayoutNode also refreshes the toggle icons
		/// and child visibility.
		/// </summary>
		public void PositionNodes() {
			int y = this.scrollOffset;

			for (int i= 0; (i < nodes.Count); i++) {
				y = nodes[i].LayoutNode(y);
			}
		}

		/// <summary>
		/// ShowNodeView calls this before highlighting its own label.
		/// </summary>
		public void ClearNodeSelection() {
			for (int i= 0; (i < nodes.Count); i++) {
				nodes[i].Deselect();
			}
		}
	}
}
