/*
 * Represents one row of a three-level navigation tree that is drawn directly on the owning
 * LicenseTreePanel. Each node adds its own link label, bullet and two toggle icons to the panel's
 * Controls, and keeps its children in a list that stays null for leaves. The panel builds the tree
 * with AddChild, then runs BeginInit2, ConfigureNode and EndInit2 over it. MeasureHeight and
 * LayoutNode both walk the tree depth-first, carrying a running y coordinate. Clicks change the
 * expanded flag, ask the panel to recalculate layout, and show the node's view once the main frame
 * allows leaving the current view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace LicenseActivationUi
{

	internal partial class LicenseTreePanel {


		/// <summary>
		/// Lookups compare the view field with ==, so the first node in depth-first order with a
		/// matching view wins.
		/// </summary>
		internal class LicenseTreeNode {
			private miroTor.miroTorMainFrame mainFrame;
			
			/// <summary>
			/// Gap added after a row of each level. An expanded level-0 or level-1 group adds the
			/// difference to the next level's gap after its last child, so 12 - 8 = 4 extra after a
			/// level-0 group.
			/// </summary>
			private const int Level0Spacing = 12;
			private const int Level1Spacing = 8;
			private const int Level2Spacing = 6;
			
			private string text;
			
			public int level;
			
			public StyleDefaults.StyleDefaults2 linkLabel;
			public PictureBox bulletIcon;
			public PictureBox collapseIcon;
			public PictureBox expandIcon;

			/// <summary>
			/// Null marks a leaf. ConfigureNode, the toggle icons and layout all treat null versus
			/// non-null as leaf versus group.
			/// </summary>
			public List<LicenseTreeNode> children;
			private bool expanded;
			/// <summary>
			/// Cleared by SetVisibility. Hidden nodes add no height, are not positioned, and are
			/// skipped by UpdateChildVisibility.
			/// </summary>
			private bool visible;
			public miroTor.ViewBase.View view;

			private LicenseTreePanel panel;

			/// <summary>
			/// Only x positions and sizes depend on level here. LayoutNode sets Top later, and
			/// ConfigureNode sets fonts, images and events.
			/// </summary>
			public LicenseTreeNode(string text, int level, bool expanded, LicenseTreePanel panel, miroTor.ViewBase.View view, miroTor.miroTorMainFrame mainFrame) {
				this.mainFrame = mainFrame;
				
				this.visible = true;
				this.view = view;
				this.panel = panel;

				this.text = text;
				this.level = level;

				linkLabel = new StyleDefaults.StyleDefaults2();
				bulletIcon = new PictureBox();
				collapseIcon = new PictureBox();
				expandIcon = new PictureBox();

				panel.Controls.Add(linkLabel);
				panel.Controls.Add(bulletIcon);
				panel.Controls.Add(collapseIcon);
				panel.Controls.Add(expandIcon);

				this.children = null;
				this.expanded = expanded;

				switch (this.level) {
					case 0:		// ROW PRODUKTE

						bulletIcon.Location = new Point(8, 0);
						collapseIcon.Location = new Point(32, 0);
						expandIcon.Location = new Point(32, 0);
						linkLabel.Location = new Point(51, 0);

						bulletIcon.Size = new Size(18, 18);
						collapseIcon.Size = new Size(18, 18);
						expandIcon.Size = new Size(18, 18);
						linkLabel.Size = new Size(204 , 21);

						break;
					
					case 1:		// ROW VIEWS

						bulletIcon.Location = new Point(40, 0);
						collapseIcon.Location = new Point(55, 0);
						expandIcon.Location = new Point(55, 0);
						linkLabel.Location = new Point(73, 0);

						bulletIcon.Size = new Size(13, 13);
						collapseIcon.Size = new Size(12, 12);
						expandIcon.Size = new Size(12, 12);
						linkLabel.Size = new Size(130, 17);

						break;
					
					case 2:		// ROW TOOLS

						bulletIcon.Location = new Point(70, 0);
						collapseIcon.Location = new Point(75, 0);
						expandIcon.Location = new Point(75, 0);
						linkLabel.Location = new Point(90, 0);

						bulletIcon.Size = new Size(10, 10);
						collapseIcon.Size = new Size(12, 12);
						expandIcon.Size = new Size(12, 12);
						linkLabel.Size = new Size(130, 14);

						break;
				}
			}
			
			/// <summary>
			/// Calls BeginInit on every bullet in the subtree. EndInit2 must follow over the same
			/// tree.
			/// </summary>
			internal void BeginInit2()
			{
				((ISupportInitialize)(this.bulletIcon)).BeginInit();
				if (this.children != null)
				{
					for (int i = 0; (i
								< this.children.Count); i++)
					{
						this.children[i].BeginInit2();
					}

				}

			}
			
			internal void EndInit2()
			{
				((ISupportInitialize)(this.bulletIcon)).EndInit();
				if (this.children != null)
				{
					for (int i = 0; (i
								< this.children.Count); i++)
					{
						this.children[i].EndInit2();
					}

				}

			}
			
			internal void Deselect()
			{
				this.linkLabel.UpdateStyle(false);
				if (this.children != null)
				{
					for (int i = 0; (i
								< this.children.Count); i++)
					{
						this.children[i].Deselect();
					}

				}

			}
			
			/// <summary>
			/// Must run after all AddChild calls, because the handlers it wires depend on whether
			/// children exists at this moment. Each call attaches the handlers again. A leaf only
			/// shows its view when clicked, while a group also reacts to its two icons.
			/// </summary>
			internal void ConfigureNode()
			{
				linkLabel.AutoSize = true;

				if (this.children == null)
				{
					linkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnLeafLinkClicked);
					linkLabel.LinkBehavior = LinkBehavior.HoverUnderline;
				}
				else
				{
					linkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnGroupLinkClicked);
					collapseIcon.MouseClick += new MouseEventHandler(this.OnCollapseClick);
					expandIcon.MouseClick += new MouseEventHandler(this.OnExpandClick);
					linkLabel.LinkBehavior = LinkBehavior.NeverUnderline;
				}

				switch (level) {

					case 0:

						linkLabel.SetLinkFont(Launcher.Startup2.GetAppState().GetStyle().GetHeadingMFont());
						break;

					case 1:

						linkLabel.SetLinkFont(Launcher.Startup2.GetAppState().GetStyle().GetLinkFont());
						break;

					case 2:

						linkLabel.SetLinkFont(Launcher.Startup2.GetAppState().GetStyle().GetSmallFont());
						break;
				}

				linkLabel.Name = text;
				linkLabel.Text = text;
				linkLabel.TabIndex = 0;
				linkLabel.TabStop = true;

				bulletIcon.BackColor = Color.Transparent;

				switch (level) {
					case 0:
						bulletIcon.Image = miroTor.Properties.Resources.nav_plain_blue;
						expandIcon.Image = miroTor.Properties.Resources.navigate_open;
						collapseIcon.Image = miroTor.Properties.Resources.navigate_close;
						break;
				
					case 1:
						bulletIcon.Image = miroTor.Properties.Resources.nav_plain_blue;
						expandIcon.Image = miroTor.Properties.Resources.navigate_open;
						collapseIcon.Image = miroTor.Properties.Resources.navigate_close;
						break;
					
					case 2:
						bulletIcon.Image = miroTor.Properties.Resources.nav_plain_blue;
						expandIcon.Image = miroTor.Properties.Resources.navigate_open;
						collapseIcon.Image = miroTor.Properties.Resources.navigate_close;
						break;
				}

				bulletIcon.InitialImage = null;
				bulletIcon.Name = text;
				bulletIcon.SizeMode = PictureBoxSizeMode.StretchImage;
				bulletIcon.TabStop = false;

				if (this.children != null)
				{
					for (int i = 0; (i
								< this.children.Count); i++)
					{
						this.children[i].ConfigureNode();
					}

				}

				if (this.children == null) {
					collapseIcon.Visible = false;
					expandIcon.Visible = false;
				}
			}
			
			public void AddChild(LicenseTreeNode child) {
				if (this.children == null) this.children = new List<LicenseTreeNode>();
				this.children.Add(child);
			}
			
		/// <summary>
		/// Applies visibleState to the first match and its whole subtree, and returns false if
		/// nothing in this subtree matches. No layout runs here.
		/// </summary>
		public bool UpdateViewVisibility(miroTor.ViewBase.View target, bool visibleState) {
				bool isFound = false;

				if (target == this.view) {
					this.SetVisibility(visibleState);
					isFound = true;
				} else {
					if (this.children != null) {
						for (int i= 0; ((i < this.children.Count) && !isFound); i++) {
							isFound = this.children[i].UpdateViewVisibility(target,visibleState);
						}
					}
				}

				return isFound;
			}

			public void SetVisibility(bool value) {
				this.visible = value;

				this.bulletIcon.Visible = value;
				this.linkLabel.Visible = value;
				this.collapseIcon.Visible = value;
				this.expandIcon.Visible = value;

				if (this.children != null) {
					for (int i= 0; (i < this.children.Count); i++) {
						this.children[i].SetVisibility(value);
					}
				}
			}

			/// <summary>
			/// The parent's LayoutNode calls this. A group passes value on only when it is expanded
			/// and otherwise hides its whole subtree, so a collapsed ancestor hides every level
			/// below it.
			/// </summary>
			public void UpdateChildVisibility(bool value) {
				if (this.visible) {
					bulletIcon.Visible = value;
					linkLabel.Visible = value;
					collapseIcon.Visible = value && this.children != null;
					expandIcon.Visible = value && this.children != null;

					if (this.children != null) {
						if (this.expanded) {
							collapseIcon.Visible = false;
							expandIcon.Visible = value;

							for (int i= 0; (i < this.children.Count); i++) {
								this.children[i].UpdateChildVisibility(value);
							}

						} else {
							collapseIcon.Visible = value;
							expandIcon.Visible = false;

							for (int i= 0; (i < this.children.Count); i++) {
								this.children[i].UpdateChildVisibility(false);
							}
						}
					}
				}
			}

			/// <summary>
			/// Returns y plus this subtree's height. Example: an expanded level-0 group with a
			/// 21-pixel label and two level-1 leaves of 17 pixels goes 0 → 33 → 58 → 83 → 87. It
			/// must match LayoutNode's arithmetic, because the panel scrolls by this total.
			/// </summary>
			public int MeasureHeight(int y) {
				if (this.visible) {
					y += this.linkLabel.Height;

					switch (level) {
						case 0:
							y += LicenseTreeNode.Level0Spacing;
							break;
						
						case 1:
							y += LicenseTreeNode.Level1Spacing;
							break;
						
						case 2:
							y += LicenseTreeNode.Level2Spacing;
							break;
					}

					if (this.children != null) {
						if (this.expanded) {
							for (int i= 0; (i < this.children.Count); i++) {
								y = this.children[i].MeasureHeight(y);
							}

							switch (level) {
								case 0:
									y += LicenseTreeNode.Level0Spacing - LicenseTreeNode.Level1Spacing;
									break;
								
								case 1:
									y += LicenseTreeNode.Level1Spacing - LicenseTreeNode.Level2Spacing;
									break;
							}
						}
					}
				}

				return y;
			}

			/// <summary>
			/// Uses the same walk as MeasureHeight, but also places the controls. With a 21-pixel
			/// label and an 18-pixel bullet, the bullet's Top is y + 10 - 9 = y + 1, and the toggle
			/// icons are bottom-aligned to the bullet's height.
			/// </summary>
			public int LayoutNode(int y) {
				if (this.visible) {
					this.linkLabel.Top = y;
					this.bulletIcon.Top = this.linkLabel.Top + this.linkLabel.Height / 2 - this.bulletIcon.Height / 2;

					if (this.children != null) {
						this.collapseIcon.Top = y + this.bulletIcon.Height - this.collapseIcon.Height;
						this.expandIcon.Top = y + this.bulletIcon.Height - this.expandIcon.Height;
					}

					y += this.linkLabel.Height;

					switch (level) {
						case 0:
							y += LicenseTreeNode.Level0Spacing;
							break;
						
						case 1:
							y += LicenseTreeNode.Level1Spacing;
							break;
						
						case 2:
							y += LicenseTreeNode.Level2Spacing;
							break;
					}

					if (this.children != null) {
						if (this.expanded) {
							for (int i= 0; (i < this.children.Count); i++) {
								y = this.children[i].LayoutNode(y);
							}

							switch (level) {
								case 0:
									y += LicenseTreeNode.Level0Spacing - LicenseTreeNode.Level1Spacing;
									break;
								
								case 1:
									y += LicenseTreeNode.Level1Spacing - LicenseTreeNode.Level2Spacing;
									break;
							}
						}

						// Also runs for collapsed groups, so their unpositioned children get
						// hidden.
						this.collapseIcon.Visible = !this.expanded;
						this.expandIcon.Visible = this.expanded;

						for (int i= 0; (i < this.children.Count); i++) {
							this.children[i].UpdateChildVisibility(this.expanded);
						}
					}
				}
				
				return y;
			}

			/// <summary>
			/// A group label only ever expands its node before showing the view.
			/// </summary>
			private void OnGroupLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
				if (mainFrame.CanLeaveCurrentView(view)) {
					this.expanded = true;
					
					panel.RecalculateLayout();


					this.ShowNodeView();
				}
			}

			private void OnLeafLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {

				this.ShowNodeView();
			
			}

			/// <summary>
			/// The collapse icon is visible while the node is collapsed, so clicking it expands the
			/// node without changing the view.
			/// </summary>
			internal void OnCollapseClick(object sender, MouseEventArgs e) {
				if (mainFrame.CanLeaveCurrentView(view)) {
					this.expanded = true;

					panel.RecalculateLayout();
				}
			}

			/// <summary>
			/// The expand icon is visible while expanded, so clicking it collapses the node and
			/// shows its view.
			/// </summary>
			private void OnExpandClick(object sender, MouseEventArgs e) {
				if (mainFrame.CanLeaveCurrentView(view)) {
					this.expanded = false;

					panel.RecalculateLayout();


					this.ShowNodeView();
				}
			}

			internal bool SelectViewNode(miroTor.ViewBase.View target) {
				bool isFound = false;



				if (isFound = (target == this.view)) {

					this.ShowNodeView();
				
				} else {
					if (this.children != null) {
						for (int i= 0; ((i < this.children.Count) && !isFound); i++) {
							isFound = this.children[i].SelectViewNode(target);
						}
					}
				}

				return isFound;
			}

			/// <summary>
			/// Every node on the path from the match up to the root sets expanded and relays out
			/// the panel. A level-2 match therefore triggers three RecalculateLayout calls.
			/// </summary>
			internal bool ActivateViewNode(miroTor.ViewBase.View target) {
				bool isFound = false;

				if (isFound = (target == this.view)) {


					this.ShowNodeView();

				} else {
					if (this.children != null) {
						for (int i= 0; ((i < this.children.Count) && !isFound); i++) {
							isFound = this.children[i].ActivateViewNode(target);
						}
					}
				}
				
				if (isFound) {
					this.expanded = true;

					panel.RecalculateLayout();
				}

				return isFound;
			}

			/// <summary>
			/// A refused change leaves the current highlight and view untouched.
			/// </summary>
			private void ShowNodeView() {
				if (mainFrame.CanLeaveCurrentView(this.view)) {
					panel.ClearNodeSelection();

					linkLabel.UpdateStyle(true);
					mainFrame.ShowView(this.view);
				}
			}


		}
	}
}
