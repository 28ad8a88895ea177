/*
 * Hosts a list of LmPage controls and shows one at a time, with first, previous and next buttons
 * and matching link labels in a bottom button panel. AddPage registers each page, hiding it and
 * giving it this view as its callback. currentPage indexes the visible page, and ShowCurrentPage
 * brings that page forward and hides the rest. The Go methods check bounds and pass the current
 * and target index to DoNavigate, which does nothing here, so any actual page change comes from an
 * override. LayoutControls sizes everything from the style's spacing, and UpdateStatus fills the
 * help label from statusFormat.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PI = miroTor.Properties;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Data;

namespace miroTor
{
	public class VwWizardN : ViewBase, IWizardCB
	{
		/// <summary>
		/// List order is navigation order; currentPage and FindPageIndex both index into it.
		/// </summary>
		internal List<LmPage> pages;
		/// <summary>
		/// Starts at 0; when it is not below pages.Count, ShowCurrentPage shows nothing and only
		/// hides pages.
		/// </summary>
		internal int currentPage;
		/// <summary>
		/// Formatted with the page number as {0} and the page count as {1}; it starts empty, so the
		/// help label stays blank until a format is set.
		/// </summary>
		internal string statusFormat;
		private System.ComponentModel.IContainer components;
		private GradientControls.GradientPanel ipnButtons;
		private LinkLabel llbtnFirst;
		private LinkLabel lblPrevious;
		private LinkLabel lblNext;
		private Button btnPrev;
		private Button btnNext;
		private Button btnFirst;
		private CenteredLabels.CenteredLabel iviewHelp;

		/// <summary>
		/// Unlike the other constructors, this one skips ApplyStyle, so the designer's hard-coded
		/// colors remain.
		/// </summary>
		internal VwWizardN()
		{
			//
			// Required for Windows Form Designer support
			//
			this.components = null;

			this.InitFields();
			this.InitializeComponent();
		}

		internal VwWizardN(View idView)
			: base(idView)
		{
			//
			// Required for Windows Form Designer support
			//
			this.components = null;

			this.InitFields();
			this.InitializeComponent();
			this.ApplyStyle();
		}

		internal VwWizardN(View idView, ExitControls.IExitControls _IExit)
			: base(idView)
		{
			//
			// Required for Windows Form Designer support
			//
			this.components = null;

			this.InitFields();
			this.InitializeComponent();
			this.ApplyStyle();
		}

		//------------------------------------------------------------------------------------
		#region Finctions for IWizardCB

		void IWizardCB.UpdateWizardControls()
		{
			this.DoUpdateWizardControls();
		}
		#endregion

	//-----------------------------------------------------
		internal void AddPage(LmPage e)
		{
			this.pages.Add(e);
			// Gives the page a way back to UpdateWizardControls, so it can ask the wizard to
			// refresh its buttons.
			e.IWizardCB = this;
			e.Hide();
			this.Controls.Add(e);
		}

		private void InitFields()
		{
			this.statusFormat = "";
			this.pages = new List<LmPage>();
			this.currentPage = 0;
		}

		internal void UpdateStatus(int e)
		{
			// Example: format "Page {0} of {1}", e = 2 and five pages give "Page 2 of 5"; the
			// caller decides whether e counts from 0 or 1.
			this.iviewHelp.Text = string.Format(this.statusFormat, e.ToString(), this.pages.Count.ToString());
		}

		internal void LayoutControls()
		{
			int e = Launcher.Startup2.GetAppState().GetStyle().Spacing;
			// Centers horizontally: a client width of 600 and a label width of 200 give Left =
			// 200.
			this.iviewHelp.Left = this.ClientSize.Width / 2 - this.iviewHelp.Size.Width / 2;
			this.iviewHelp.Top = e;

			for(int i = 0; this.pages != null && i < this.pages.Count; ++i)
			{
				Size z = new Size();
				z.Width = this.ClientSize.Width - 2 * Launcher.Startup2.GetAppState().GetStyle().Spacing;
				// Every page gets the same box; e.g. a client height of 400, help bottom 30, panel
				// height 40 and spacing 5 give 400 - 30 - 40 - 20 = 310.
				z.Height = 
					this.ClientSize.Height - 
					this.iviewHelp.Bottom - 
					this.ipnButtons.Height - 
					4 * Launcher.Startup2.GetAppState().GetStyle().Spacing;
				this.pages[i].Size = z;
				this.pages[i].Left = Launcher.Startup2.GetAppState().GetStyle().Spacing;
				this.pages[i].Top = Launcher.Startup2.GetAppState().GetStyle().GetTabHeight();
			}

			this.ipnButtons.Left = e;
			this.ipnButtons.Width = this.ClientSize.Width - 2 * e;
			// Keeps the panel 2 px above the bottom edge of the view.
			this.ipnButtons.Top = this.ClientSize.Height - this.ipnButtons.Height - 2;
			this.btnFirst.Left = 0; 
			this.btnFirst.Top = 2;
			// Puts btnPrev's right edge 112 px left of the panel's center; a panel width of 600
			// and a button width of 24 give 300 - 110 - 24 - 2 = 164.
			this.btnPrev.Left = this.ipnButtons.Width / 2 - 110 - this.btnPrev.Width -2;
			this.btnPrev.Top = 2;
			this.btnNext.Left = this.ipnButtons.Right - this.btnNext.Width - e - 2;
			this.btnNext.Top = 2;

			// Each link sits half a spacing away from its button, and the three lines below center
			// the links vertically in the panel.
			this.lblNext.Left = this.btnNext.Left - this.lblNext.Width - e/2;
			this.llbtnFirst.Left = this.btnFirst.Right + e / 2;
			this.lblPrevious.Left = this.btnPrev.Right + e / 2;
			this.lblNext.Top = this.ipnButtons.Height / 2 - this.lblNext.Height / 2;
			this.llbtnFirst.Top = this.ipnButtons.Height / 2 - this.llbtnFirst.Height / 2;
			this.lblPrevious.Top = this.ipnButtons.Height / 2 - this.lblPrevious.Height / 2;
		}

		internal void AttachPages()
		{
			// Tab order follows list order, and the button panel is placed after every page.
			for(int i = 0; i < this.pages.Count; ++i)
			{
				this.pages[i].TabIndex = i;
				this.pages[i].Hide();
				this.Controls.Add(this.pages[i]);
			}
			this.ipnButtons.TabIndex = this.pages.Count + 1;
		}

		internal void ShowCurrentPage()
		{
			if (this.pages.Count > this.currentPage)
			{
				// Null entries in the list are tolerated and skipped, both here and in the hide
				// loop.
				if (this.pages[this.currentPage] != null)
				{
					this.pages[this.currentPage].BringToFront();
					this.pages[this.currentPage].Show();
				}
			}
			for (int i = 0; i < this.pages.Count; ++i)
			{
				if (i != this.currentPage && this.pages[i] != null)
				{
					this.pages[i].Hide();
				}
			}
		}

		internal int FindPageIndex(LmPage.PageType e)
		{
			int o = -1;
			// The o == -1 condition stops at the first match, so duplicate page types return the
			// lowest index; -1 means no page of that type.
			for (int i = 0; i < this.pages.Count && o == -1; ++i)
			{
				if (this.pages[i].IsPage == e)
				{
					o = i;
				}
			}
			return o;
		}
		//-----------------------------------------------------
		private void ApplyStyle()
		{
			// Replaces the designer colors and fonts with the current style's values.
			this.ipnButtons.BackColor = Launcher.Startup2.GetAppState().GetStyle().GetToolbarColor();
			this.ipnButtons.GradientAngle = 4;
			this.btnFirst.FlatAppearance.MouseDownBackColor = Launcher.Startup2.GetAppState().GetStyle().GetMouseDownColor();
			this.btnFirst.FlatAppearance.MouseOverBackColor = Launcher.Startup2.GetAppState().GetStyle().GetMouseOverColor();
			this.btnNext.FlatAppearance.MouseDownBackColor = Launcher.Startup2.GetAppState().GetStyle().GetMouseDownColor();
			this.btnNext.FlatAppearance.MouseOverBackColor = Launcher.Startup2.GetAppState().GetStyle().GetMouseOverColor();
			this.btnPrev.FlatAppearance.MouseDownBackColor = Launcher.Startup2.GetAppState().GetStyle().GetMouseDownColor();
			this.btnPrev.FlatAppearance.MouseOverBackColor = Launcher.Startup2.GetAppState().GetStyle().GetMouseOverColor();

			this.lblNext.Font = Launcher.Startup2.GetAppState().GetStyle().GetLinkFont();
			this.lblNext.LinkColor = Launcher.Startup2.GetAppState().GetStyle().GetLinkColor();
			this.lblNext.ActiveLinkColor = Launcher.Startup2.GetAppState().GetStyle().GetActiveLinkColor();

			this.lblPrevious.Font = Launcher.Startup2.GetAppState().GetStyle().GetLinkFont();
			this.lblPrevious.LinkColor = Launcher.Startup2.GetAppState().GetStyle().GetLinkColor();
			this.lblPrevious.ActiveLinkColor = Launcher.Startup2.GetAppState().GetStyle().GetActiveLinkColor();

			this.llbtnFirst.Font = Launcher.Startup2.GetAppState().GetStyle().GetLinkFont();
			this.llbtnFirst.LinkColor = Launcher.Startup2.GetAppState().GetStyle().GetLinkColor();
			this.llbtnFirst.ActiveLinkColor = Launcher.Startup2.GetAppState().GetStyle().GetActiveLinkColor();
		}

		internal void SetNextEnabled(bool e)
		{
			this.btnNext.Enabled = e;
			this.SetLinkEnabled(this.lblNext, e);
		}

		internal void SetPreviousEnabled(bool e)
		{
			this.btnPrev.Enabled = e;
			this.SetLinkEnabled(this.lblPrevious, e);
		}

		internal void SetFirstEnabled(bool e)
		{
			this.btnFirst.Enabled = e;
			this.SetLinkEnabled(this.llbtnFirst, e);
		}

		/// <summary>
		/// The link labels themselves stay enabled; the disabled look comes only from colors and
		/// the missing underline, so their click handlers check the matching button's Enabled
		/// instead.
		/// </summary>
		private void SetLinkEnabled(LinkLabel e, bool o)
		{
			if (o)
			{
				e.LinkColor = Launcher.Startup2.GetAppState().GetStyle().GetLinkColor();
				e.ActiveLinkColor = Launcher.Startup2.GetAppState().GetStyle().GetActiveLinkColor();
				e.LinkBehavior = LinkBehavior.HoverUnderline;
			}
			else
			{
				e.ActiveLinkColor = Launcher.Startup2.GetAppState().GetStyle().GetDisabledTextColor();
				e.LinkColor = Launcher.Startup2.GetAppState().GetStyle().GetDisabledTextColor();
				e.LinkBehavior = LinkBehavior.NeverUnderline;
			}
		}

		private void btnNext_Click(object e, EventArgs o)
		{
			this.GoNext();
		}

		private void lblNext_Click(object e, EventArgs o)
		{
			if (this.btnNext.Enabled)
			{
				this.GoNext();
			}
		}
		internal void GoNext()
		{
			// Does nothing on the last page, and also on an empty list, since Count - 1 is then
			// -1.
			if (this.currentPage < this.pages.Count - 1)
			{
				this.DoNavigate(this.currentPage, this.currentPage + 1);
			}
		}

		private void btnPrev_Click(object e, EventArgs o)
		{
			this.GoPrevious();
		}

		private void lblPrevious_Click(object e, EventArgs o)
		{
			if (this.btnPrev.Enabled)
			{
				this.GoPrevious();
			}
		}
		internal void GoPrevious()
		{
			if (this.currentPage > 0)
			{
				this.DoNavigate(this.currentPage, this.currentPage > 0 ? this.currentPage - 1 : 0);
			}
		}

		private void btnFirst_Click(object e, EventArgs o)
		{
			this.GoFirst();
		}

		private void llbtnFirst_Click(object e, EventArgs o)
		{
			if (this.btnFirst.Enabled)
			{
				this.GoFirst();
			}
		}
		internal void GoFirst()
		{
			// Has no bounds check, so DoNavigate is called even when already on page 0 or when
			// there are no pages.
			this.DoNavigate(this.currentPage, 0);
		}

		/// <summary>
		/// Receives the old and the requested index but does not change currentPage itself.
		/// </summary>
		internal virtual void DoNavigate(int lastPage, int nextPage)
		{
		}
		//-----------------------------------------------------
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Erstellter Quelltext

		/// <summary>
		/// ApplyResources loads each control's size, position and text from the form's resources;
		/// the colors set here are overwritten later by ApplyStyle in the constructors that call
		/// it.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VwWizardN));
			this.iviewHelp = new CenteredLabels.CenteredLabel();
			this.ipnButtons = new GradientControls.GradientPanel();
			this.llbtnFirst = new LinkLabel();
			this.lblPrevious = new LinkLabel();
			this.lblNext = new LinkLabel();
			this.btnPrev = new Button();
			this.btnNext = new Button();
			this.btnFirst = new Button();
			this.ipnButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// iviewHelp
			// 
			resources.ApplyResources(this.iviewHelp, "iviewHelp");
			this.iviewHelp.BackColor = Color.Transparent;
			this.iviewHelp.ForeColor = Color.FromArgb(0, 70, 135);
			this.iviewHelp.Name = "iviewHelp";
			// 
			// ipnButtons
			// 
			this.ipnButtons.BackColor = Color.Transparent;
			this.ipnButtons.Controls.Add(llbtnFirst);
			this.ipnButtons.Controls.Add(lblPrevious);
			this.ipnButtons.Controls.Add(lblNext);
			this.ipnButtons.Controls.Add(btnPrev);
			this.ipnButtons.Controls.Add(btnNext);
			this.ipnButtons.Controls.Add(btnFirst);
			resources.ApplyResources(this.ipnButtons, "ipnButtons");
			this.ipnButtons.Name = "ipnButtons";
			// 
			// llbtnFirst
			// 
			resources.ApplyResources(this.llbtnFirst, "llbtnFirst");
			llbtnFirst.BackColor = Color.Transparent;
			llbtnFirst.LinkBehavior = LinkBehavior.HoverUnderline;
			llbtnFirst.Name = "llbtnFirst";
			llbtnFirst.TabStop = true;
			llbtnFirst.Click += new EventHandler(this.llbtnFirst_Click);
			// 
			// lblPrevious
			// 
			resources.ApplyResources(this.lblPrevious, "lblPrevious");
			lblPrevious.BackColor = Color.Transparent;
			lblPrevious.LinkBehavior = LinkBehavior.HoverUnderline;
			lblPrevious.Name = "lblPrevious";
			lblPrevious.TabStop = true;
			lblPrevious.Click += new EventHandler(this.lblPrevious_Click);
			// 
			// lblNext
			// 
			resources.ApplyResources(this.lblNext, "lblNext");
			lblNext.BackColor = Color.Transparent;
			lblNext.DisabledLinkColor = Color.FromArgb(200, 200, 200);
			lblNext.LinkBehavior = LinkBehavior.HoverUnderline;
			lblNext.Name = "lblNext";
			lblNext.TabStop = true;
			lblNext.Click += new EventHandler(this.lblNext_Click);
			// 
			// btnPrev
			// 
			this.btnPrev.BackColor = Color.Transparent;
			this.btnPrev.FlatAppearance.BorderSize = 0;
			this.btnPrev.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 234, 170);
			this.btnPrev.FlatAppearance.MouseOverBackColor = Color.FromArgb(57, 101, 155);
			resources.ApplyResources(this.btnPrev, "btnPrev");
			this.btnPrev.Image = PI.Resources.media_step_back;
			this.btnPrev.Name = "btnPrev";
			this.btnPrev.UseVisualStyleBackColor = false;
			this.btnPrev.Click += new EventHandler(this.btnPrev_Click);
			// 
			// btnNext
			// 
			this.btnNext.BackColor = Color.Transparent;
			this.btnNext.FlatAppearance.BorderSize = 0;
			this.btnNext.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 234, 170);
			this.btnNext.FlatAppearance.MouseOverBackColor = Color.FromArgb(57, 101, 155);
			resources.ApplyResources(this.btnNext, "btnNext");
			this.btnNext.Image = PI.Resources.media_step_forward;
			this.btnNext.Name = "btnNext";
			this.btnNext.UseVisualStyleBackColor = false;
			this.btnNext.Click += new EventHandler(this.btnNext_Click);
			// 
			// btnFirst
			// 
			this.btnFirst.BackColor = Color.Transparent;
			this.btnFirst.FlatAppearance.BorderSize = 0;
			this.btnFirst.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 234, 170);
			this.btnFirst.FlatAppearance.MouseOverBackColor = Color.FromArgb(57, 101, 155);
			resources.ApplyResources(this.btnFirst, "btnFirst");
			this.btnFirst.Image = PI.Resources.media_beginning;
			this.btnFirst.Name = "btnFirst";
			this.btnFirst.UseVisualStyleBackColor = false;
			this.btnFirst.Click += new EventHandler(this.btnFirst_Click);
			// 
			// ViewWizard3
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.iviewHelp);
			this.Controls.Add(this.ipnButtons);
			this.Name = "ViewWizard3";
			this.ipnButtons.ResumeLayout(false);
			this.ipnButtons.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
