/*
 * Main window of a licence-management application. It creates page views on demand, caches them,
 * and keeps one shown in a content area next to a tree navigator. Header, footer, tree, content
 * and status areas are laid out from theme sizes and the client size. Startup runs in stages: the
 * constructor applies mode-specific settings and builds the frame, Load starts a 10 ms one-shot
 * timer, and that tick loads core state and opens the start view, after which initState reaches 3
 * and views may be left or the window closed. Callbacks from the status indicator and the SOAP
 * client are marshalled onto the UI thread with Invoke, where they lead to RefreshView or a
 * one-second refresh timer. The window bounds are written to licence storage on closing and read
 * back at start.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ResourceStrings;
using Activation;
using LicenceClient;
using LicenceStore;
using Launcher;
using LicenceXml;
using Messaging;
using InetWorkers;
using talveNia;
using LicensingCore;
using GradientControls;
using Labels;
using HelpLinks;
using InfoLinks;
using ExitControls;
using StyledLinks;
using ProductLicenses;
using ProductActivation;
using ActivationViews;
using DeactivationViews;
using LicenseWizard;
using App.Admin.Views;
using LicenseServerViews;
using NetworkLicenseAdmin2;
using NetworkLicenseAdmin;
using CustomLicense;
using Editions;
using NetworkAccess;
using LicenceActivation;
using View = miroTor.ViewBase.View;

namespace miroTor
{
	/// <summary>
	/// Application main frame.
	/// </summary>
	public class miroTorMainFrame : Form, IExitControls, IMessenger
	{
		/// <summary>
		/// Set by the constructor to the frame being built. The static description helpers reach
		/// the footer text through it and do nothing while it is null.
		/// </summary>
		internal static miroTorMainFrame Instance;

		/// <summary>
		/// Cache of every page view created so far. ShowView looks a view up here by its
		/// GetCurrentView value before creating a new one, and ArrangeControls resizes every entry
		/// to the content rectangle.
		/// </summary>
		private List<ViewBase> views;
		/// <summary>
		/// Enum value of the page currently shown. The frame finds the visible view by comparing
		/// this with each cached view's GetCurrentView.
		/// </summary>
		private View currentView;
		private TreeView treeView;
		/// <summary>
		/// Six areas filled by LayoutPanels: 0 header, 1 the band between header and footer, 2
		/// footer, 3 tree navigator, 4 content view, 5 status panel.
		/// </summary>
		internal Rectangle[] layoutRects;
		/// <summary>
		/// True between ResizeBegin and ResizeEnd, so that ClientSizeChanged skips re-layout while
		/// the user drags the frame edge.
		/// </summary>
		internal bool resizing;
		/// <summary>
		/// One-shot timer created in MainFrame_Load. Its tick performs the deferred part of
		/// startup.
		/// </summary>
		internal static Timer startupTimer;

		/// <summary>
		/// Set to 0 by the constructor and to 3 once the start view is opened. CanLeaveCurrentView
		/// returns false while it is below 3, which blocks both view switches and closing.
		/// </summary>
		private static int initState;
		/// <summary>
		/// Footer text kept by SaveDescription and OpenStartView, so that RestoreDescription can
		/// put it back.
		/// </summary>
		private string savedDescription;

		/// <summary>
		/// Created on the first StartRefreshTimer call and null until then.
		/// </summary>
		private Timer refreshTimer = null;

		#region Designer Variables
		private System.ComponentModel.IContainer components = null;

		private UserControl_DescriptionText descriptionText;
		private InfoLinkLabel infoLink;
		private HyperlinkLabel exitLink;
		private HelpLinkLabel helpLink;
		private GradientPanel statusPanel;
		private StyledLabel statusLabel;
		#endregion Designer Variables


		public miroTorMainFrame ()
		: base ()
		{
			// Instance is set before InitializeComponent and InitializeFrame create any view, so
			// the static helpers work from this point on.
			layoutRects = new Rectangle[6];
			miroTorMainFrame.Instance = this;

			Startup2.LogEvent (2010, StringTable.Cjvtf0fWIq (35482));

			this.savedDescription = "";

			// Stays below 3 until OnStartupTimerTick has opened the start view.
			miroTorMainFrame.initState = 0;

			this.views = new List <ViewBase> ();
			InitializeComponent ();

			Startup2.LogEvent (20102, "");

			// The status panel remains hidden until UpdateStatusText builds a non-empty message.
			this.statusPanel.Visible = false;
			this.statusPanel.GradientAngle = 1;
			this.statusLabel.LabelForeColor = Color.Red;

			// In embedded mode the exit link is hidden and the designer minimum of 1100×650 is
			// lowered to 900×450. ResetDefaults runs only in this branch, after the link fonts are
			// replaced.
			if (Startup2.GetAppState().GetServiceSettings().Mode == ActivationState.ActivationMode.Embedded)
			{
				this.exitLink.Visible = false;

				this.MinimumSize = new Size (900, 450);

				this.infoLink.LinkFont = Startup2.GetAppState().GetThemeSettings().GetLinkFont();
				this.helpLink.LinkFont = Startup2.GetAppState().GetThemeSettings().GetLinkFont();
				this.infoLink.ResetDefaults();
				this.helpLink.ResetDefaults();
			}
			else
			{
				this.infoLink.LinkFont = Startup2.GetAppState().GetThemeSettings().GetLinkFont();
				this.helpLink.LinkFont = Startup2.GetAppState().GetThemeSettings().GetLinkFont();
			}

			// Must run after the designer controls exist and after MinimumSize is final, because
			// it clamps the restored window size against MinimumSize.
			InitializeFrame();
			this.refreshTimer = null;

			Startup2.LogEvent (2011, StringTable.Cjvtf0fWIq (35500));

			// LMManager uses a callback function to update the ChildViews:
			Startup2.MainView = this;
		} // Constructor.


		#region Implementation of "Messaging.IMessenger"

		/// <summary>
		/// Handles only MessageDestination.MessageBox, showing an OK box owned by this frame with a
		/// resource headline. Any other destination shows nothing.
		/// </summary>
		void IMessenger.ShowMessage (string msgText, MessageDestination msgDest)
		{
			switch (msgDest)
			{
			case MessageDestination.MessageBox :
				MessageBox.Show
					(this, msgText, miroTor.Properties.Resources.ErrMsgBox_HeadlineText,
					 MessageBoxButtons.OK);
				break;
			} // switch
		} // IMessenger.ShowMessage

		#endregion Implementation of "Messaging.IMessenger"


		/// <summary>
		/// Stops its own timer first, so each StartRefreshTimer call produces a single tick. In
		/// embedded mode it starts an asynchronous network refresh. Otherwise it stamps the
		/// last-update time and calls DoUpdatePage on the first cached view whose value matches
		/// currentView.
		/// </summary>
		internal void OnRefreshTick (Object sender, EventArgs e)
		{
			this.refreshTimer.Stop();
			ViewBase onlyView;
			onlyView = null;

			Startup2.GetStartupInfo().IsActive();

			if (Startup2.GetAppState().GetServiceSettings().Mode == ActivationState.ActivationMode.Embedded)
			{
				Startup2.GetProductManager().GetNetworkService().RefreshAsync ();
			}
			else
			{
				Startup2.GetAppState().SetLastUpdated (DateTime.Now);
				for (int i = 0; i < this.views.Count && onlyView == null; i++)
				{
					if (this.currentView == this.views[i].GetCurrentView())
						onlyView = this.views[i];
				} // for i

				onlyView.DoUpdatePage();
			}
		} // OnRefreshTick Method


		/// <summary>
		/// Registered with the SOAP client in OpenStartView. Only message id 200 is acted on:
		/// Invoke runs StartRefreshTimer on the frame's UI thread, and every other id is ignored.
		/// </summary>
		internal void OnStatusChanged (Int32 p_MsgId)
		{
			if (p_MsgId == 200)
			{
				MethodInvoker obj = new MethodInvoker(StartRefreshTimer);
				this.Invoke(obj);
			}
		} // OnStatusChanged Method


		/// <summary>
		/// Stops the startup timer at once so the startup work runs a single time. It then loads
		/// core state from XML, opens the start view, restores the default cursor set in
		/// MainFrame_Load, and sets initState to 3.
		/// </summary>
		private void OnStartupTimerTick(Object sender, EventArgs e)
		{
			Timer o_SlideShow = miroTorMainFrame.startupTimer;
			o_SlideShow.Stop();

			Startup2.LogEvent(2014, "");

			Startup2.GetProductManager().GetCoreService().LoadStateFromXml();

			// UpdateStatusText adds an error text only for a non-zero State, so it is called only
			// in that case. A zero State instead starts RunActivationCheck on a new thread, so
			// this tick does not wait for the fingerprint.
			if (Startup2.GetProductManager().GetCoreService().State == 0)
			{
				System.Threading.Thread obj1 = new System.Threading.Thread(new System.Threading.ThreadStart(RunActivationCheck));
				obj1.Start();
			}
			else
			{
				UpdateStatusText ();
			}

			Startup2.LogEvent(2015, "");

			OpenStartView ();

			Startup2.LogEvent(2016, "");

			SetCursor (Cursors.Default);

			// OpenStartView has already set initState to 3. Here it is set again after the cursor
			// reset.
			miroTorMainFrame.initState = 3;

			Startup2.LogEvent(2017, "");
		} // OnStartupTimerTick Method


		/// <summary>
		/// Counts status reasons, and LayoutPanels reserves 22 pixels of status height per reason.
		/// Core State 1 or 2 adds 3. A network licence whose access is NotConnected, AccessDenied
		/// or ServerError adds 1. Example: State 2 with a NotConnected network licence gives 4, so
		/// LayoutPanels reserves 4 × 22 = 88 pixels.
		/// </summary>
		internal int GetStatusFlags()
		{
			int nReturn = 0;

			switch (Startup2.GetProductManager().GetCoreService().State)
			{
			case 1:
				nReturn = nReturn + 3;
				break;
			case 2:
				nReturn = nReturn + 3;
				break;
			} // switch

			if (Startup2.GetProductManager().GetStatusIndicator().GetLicenseType() == EditionKind.Network)
			{
				// The negated conjunction is true exactly when the state equals NotConnected or
				// AccessDenied. Together with the ServerError test, any of those three states adds
				// one.
				if (!(Startup2.GetProductManager().GetStatusIndicator().GetAccessState() != MonpQvRnk1ukiZ8Xce.NetworkAccessState.NotConnected &&
					  Startup2.GetProductManager().GetStatusIndicator().GetAccessState() != MonpQvRnk1ukiZ8Xce.NetworkAccessState.AccessDenied) ||
					Startup2.GetProductManager().GetStatusIndicator().GetAccessState() == MonpQvRnk1ukiZ8Xce.NetworkAccessState.ServerError)
				{
					nReturn++;
				}
			} // if (...)

			return nReturn;
		} // GetStatusFlags Function


		/// <summary>
		/// Builds the status text. It starts with the core error message, plus two resource lines
		/// when State is 1 or 2. For a network licence in a failing access state it then adds a
		/// server line containing the configured IP and the access-state text. A new line is
		/// inserted only when earlier text exists.
		/// </summary>
		internal void UpdateStatusText ()
		{
			string p_Errtext = "";

			// With State 0 no core error is shown. A non-zero state other than 1 or 2 contributes
			// only GetErrorMessage.
			if (Startup2.GetProductManager().GetCoreService().State != 0)
			{
				p_Errtext = Startup2.GetProductManager().GetCoreService().GetErrorMessage();
				switch (Startup2.GetProductManager().GetCoreService().State)
				{
				case 1 :
					p_Errtext += Environment.NewLine + miroTor.Properties.Resources.AccountErrMsg_ActivationNotAvailable;
					p_Errtext += Environment.NewLine + miroTor.Properties.Resources.AccountErrMsg_Administrator;
					break;
				case 2 :
					p_Errtext += Environment.NewLine + miroTor.Properties.Resources.AccountErrMsg_ActivationNotAvailable;
					p_Errtext += Environment.NewLine + miroTor.Properties.Resources.AccountErrMsg_Administrator;
					break;
				} // switch
			} // if (...)

			// Uses the same access-state test as GetStatusFlags, so the text appears together with
			// the height that LayoutPanels reserved for it.
			if (Startup2.GetProductManager().GetStatusIndicator().GetLicenseType() == EditionKind.Network)
			{
				if (!(Startup2.GetProductManager().GetStatusIndicator().GetAccessState() != MonpQvRnk1ukiZ8Xce.NetworkAccessState.NotConnected &&
					  Startup2.GetProductManager().GetStatusIndicator().GetAccessState() != MonpQvRnk1ukiZ8Xce.NetworkAccessState.AccessDenied) ||
					Startup2.GetProductManager().GetStatusIndicator().GetAccessState() == MonpQvRnk1ukiZ8Xce.NetworkAccessState.ServerError)
				{
					if (p_Errtext.Length > 0) p_Errtext += Environment.NewLine;
					p_Errtext += String.Format (miroTor.Properties.Resources.StateNwAccessControl_Server,
												Startup2.GetAppState().GetServerConfig().IP);
					p_Errtext += Startup2.GetProductManager().GetStatusIndicator().GetAccessStateText();
				}
			} // if (...)

			// The panel's visibility follows the text length, so an empty result hides it. Its
			// size still comes from layoutRects[5].
			this.statusLabel.Text = p_Errtext;
			this.statusPanel.Visible = (this.statusLabel.Text.Length > 0);
		} // UpdateStatusText Method


		/// <summary>
		/// Re-lays out the frame first, because GetStatusFlags may now return a different status
		/// height. It then rebuilds the status text and repaints.
		/// </summary>
		internal void RefreshView ()
		{
			this.ArrangeControls ();
			this.UpdateStatusText ();
			this.Invalidate ();
		} // RefreshView Method


		internal void SetCursor (Cursor p_Cursor)
		{
			this.Cursor = p_Cursor;
		} // SetCursor Method


		/// <summary>
		/// Loads the licence storage document, adds the tree navigator, sets paint styles, restores
		/// the saved window bounds, sets the link texts and shows the first view. It then lays out
		/// the frame and shows the initialization message in the footer.
		/// </summary>
		private void InitializeFrame ()
		{
			// The document must be loaded before GetAttributeValue reads the saved window position
			// below.
			LicenceStorage.EnsureDocumentLoaded ();

			this.treeView = new TreeView (this);
			this.Controls.Add (this.treeView);
			this.treeView.Visible = true;

			// DoubleBuffer together with AllPaintingInWmPaint paints the gradient background and
			// the frame in one buffered pass, which avoids flicker.
			SetStyle (ControlStyles.DoubleBuffer, true);
			SetStyle (ControlStyles.AllPaintingInWmPaint, true);
			UpdateStyles ();

			// With ResizeRedraw off, a resize does not repaint the whole form by itself.
			// MainFrame_Resize invalidates it instead.
			SetStyle (ControlStyles.ResizeRedraw, false);
			UpdateStyles ();

			List <string> p_Key = new List <string> ();
			p_Key.Add (LicenceStorage.Mainframe);

			// The saved value is left, top, width and height joined by the separator that
			// MainFrame_FormClosing writes. When the value is empty, the form is centered on
			// screen instead.
			string p_SizeInPercent = LicenceStorage.GetAttributeValue (p_Key, LicenceStorage.Pos);
			if (p_SizeInPercent.Length > 0)
			{
				string [] p_Sizes;
				// A count of 4 yields at most four parts, so any extra separators stay inside the
				// last part. If fewer than four parts arrive, or a part is not an integer, an
				// exception is thrown and the catch leaves the designer bounds in place.
				p_Sizes = p_SizeInPercent.Split (new string [] {StringTable.Cjvtf0fWIq (24372), StringTable.Cjvtf0fWIq (24372),
				                                                StringTable.Cjvtf0fWIq (24372), StringTable.Cjvtf0fWIq (24372)},
				                                 4, StringSplitOptions.None);
				try
				{
					int p_xPos = Int32.Parse (p_Sizes [0]);
					int p_yPos = Int32.Parse (p_Sizes [1]);
					int p_cWidth = Int32.Parse (p_Sizes [2]);
					int p_cHeight = Int32.Parse (p_Sizes [3]);

					//Set possible minimum size
					p_cWidth = (p_cWidth < MinimumSize.Width) ? MinimumSize.Width : p_cWidth;
					// A width below MinimumSize is raised to the minimum, and a width above the
					// primary screen becomes screen width minus 4. Height works the same way with
					// minus 32. Example on a 1920×1080 screen with a 1100×650 minimum: a saved
					// 2000×500 becomes 1916×650.
					p_cWidth = (p_cWidth > Screen.PrimaryScreen.Bounds.Width) ? Screen.PrimaryScreen.Bounds.Width - 4 : p_cWidth;
					p_cHeight = (p_cHeight < MinimumSize.Height) ? MinimumSize.Height : p_cHeight;
					p_cHeight = (p_cHeight > Screen.PrimaryScreen.Bounds.Height) ? Screen.PrimaryScreen.Bounds.Height - 32 : p_cHeight;

					// The upper clamps run after the lower ones and win. Example: width 1916 on a
					// 1920-wide screen allows at most x = 1920 − 1916 − 4 = 0, so any saved x
					// becomes 0. With height 650 on a 1080-high screen, y is capped at 1080 − 650
					// − 32 = 398.
					p_xPos = (p_xPos < 4) ? 4 : p_xPos;
					p_xPos = (p_xPos > Screen.PrimaryScreen.Bounds.Right - p_cWidth - 4) ?
						Screen.PrimaryScreen.Bounds.Right - p_cWidth - 4 : p_xPos;

					p_yPos = (p_yPos < 4) ? 4 : p_yPos;
					p_yPos = (p_yPos > Screen.PrimaryScreen.Bounds.Bottom - p_cHeight - 32) ?
						Screen.PrimaryScreen.Bounds.Bottom - p_cHeight - 32 : p_yPos;

					SetDesktopBounds (p_xPos, p_yPos, p_cWidth, p_cHeight);
				}
				catch
				{
					/* Error ignored */
				}
			}
			else
			{
				this.StartPosition = FormStartPosition.CenterScreen;
			}

			this.helpLink.Text = miroTor.Properties.Resources.ControlText_Help;
			this.infoLink.Text = miroTor.Properties.Resources.ControlText_Info;
			this.exitLink.Text = miroTor.Properties.Resources.ControlText_Exit;

			// When startup goes straight to setup activation, that view is created now and the
			// client height is fitted to it. Otherwise currentView starts as NoView and the logo
			// view is shown.
			if (Startup2.GetAppState().GetServiceSettings().CurrentView == View.VwSetupActivation)
			{
				ViewBase o_ViewBase = this.ShowView (View.VwSetupActivation);
				int p_ContentHeight = o_ViewBase.GetInitHeight ();
				if (p_ContentHeight > 0)
				{
					// Content heights under 560 get 40 added; taller content gets 600. Example:
					// 500 gives 540, and 700 gives 600. A height of 0 or less keeps the current
					// size.
					this.ClientSize = new Size (this.ClientSize.Width, (p_ContentHeight < 560) ? p_ContentHeight + 40 : 600);
				}
			}
			else
			{
				this.currentView = View.NoView;
				this.ShowView (View.Logo);
			}

			this.ArrangeControls ();

			this.descriptionText.SetText (Properties.Resources.MainMsg_InitializationRuns);
			this.descriptionText.Visible = true;
		} // InitializeFrame Method


		/// <summary>
		/// Picks the start view from service settings. For SelectDialog it shows the logo and a
		/// modal SelectStartViewDialog whose choice sets the view and sometimes the mode. It then
		/// navigates, shows a server config value in the title or the footer, and registers the
		/// status and SOAP callbacks.
		/// </summary>
		private void OpenStartView ()
		{
			Startup2.LogEvent(2018, "");

			// initState reaches 3 before any navigation below, so CanLeaveCurrentView no longer
			// refuses on its account.
			miroTorMainFrame.initState = 3;
			this.ArrangeControls ();

			View p_ViewToOpen = Startup2.GetAppState().GetServiceSettings().CurrentView;
			if (p_ViewToOpen == View.SelectDialog)
			{
				this.NavigateTo (View.Logo);

				SelectStartViewDialog p_SelectStartViewDialog = new SelectStartViewDialog ();
				p_SelectStartViewDialog.ShowDialog (this);

				bool bExit = false;
				// Activation opens web activation and, in License mode, switches the display to
				// LicenseManager. NetworkConfiguration and ActivationOtherWay both switch to
				// Server mode and open network access options or the export activation file
				// wizard. Any other choice opens product licences and, in License mode, closes the
				// frame.
				switch (p_SelectStartViewDialog.m_SelectAction)
				{
				case SelectStartViewDialog.SelectActions.Activation:
					p_ViewToOpen = View.VwProdActiv_Web; // Version with Activation
					if (Startup2.GetAppState().GetServiceSettings().Mode == ActivationState.ActivationMode.License)
					{
						Startup2.GetAppState().GetServiceSettings().Display = ActivationState.DisplayState.LicenseManager;
					}
					break;
				case SelectStartViewDialog.SelectActions.NetworkConfiguration:
					Startup2.GetAppState().GetServiceSettings().Mode = ActivationState.ActivationMode.Server;
					p_ViewToOpen = View.VwAdminNetworkAccessOptions;
					break;
				case SelectStartViewDialog.SelectActions.ActivationOtherWay:
					Startup2.GetAppState().GetServiceSettings().Mode = ActivationState.ActivationMode.Server;
					p_ViewToOpen = View.VwExpActivationFileWizard;

					break;
				default:
					p_ViewToOpen = View.VwProductLicences;
					if (Startup2.GetAppState().GetServiceSettings().Mode == ActivationState.ActivationMode.License)
					{
						bExit = true;
					}
					break;
				}

				if (bExit)
				{
					//We are in License Mode and have an activation to do
					//before we can continue. So make the license manager exit to avoid
					//problems
					Startup2.GetAppState().GetServiceSettings().Display = ActivationState.DisplayState.LicenseManager;
					// Close returns and the rest of this method still runs. OnClosing can still
					// cancel the close if a SOAP call is processing or the current view refuses to
					// be left.
					this.Close ();
				}
			} // if (...)

			// The tree is rebuilt only when core State is non-zero.
			if (Startup2.GetProductManager().GetCoreService().State != 0)
			{
				treeView.RecreateTree ();
			}

			// A Logo start lands on product licences. Setup activation goes through NavigateTo,
			// which calls the tree's ClearView. Every other view goes through NavigateToContent,
			// which calls the tree's ShowView.
			if (p_ViewToOpen == View.Logo)
			{
				this.NavigateTo (View.VwProductLicences);
			}
			else if (p_ViewToOpen == View.VwSetupActivation)
			{
				NavigateTo (View.VwSetupActivation);
			}
			else
			{
				this.NavigateToContent (p_ViewToOpen);
			}

			Startup2.LogEvent(2020, "");

			this.resizing = false;

			// The server config value is used only when it is non-empty and differs from a fixed
			// string. In embedded mode it is appended to the window title. Otherwise it is shown
			// with a prefix in the footer and kept in savedDescription. In either mode, a missing
			// value clears and hides the footer text.
			if (Startup2.GetAppState().GetServiceSettings().Mode == ActivationState.ActivationMode.Embedded)
			{
				if (Startup2.GetAppState().GetServerConfig().bLs21Q3ALM.Length > 0 &&
					!Startup2.GetAppState().GetServerConfig().bLs21Q3ALM.Equals (StringTable.Cjvtf0fWIq (35526)))
				{
					this.Text = this.Text + StringTable.Cjvtf0fWIq (35596) +
								Startup2.GetAppState().GetServerConfig().bLs21Q3ALM;
				}
				else
				{
					this.descriptionText.Text = "";
					this.descriptionText.Visible = false;
					this.savedDescription = "";
				}
			}
			else
			{
				if (Startup2.GetAppState().GetServerConfig().bLs21Q3ALM.Length > 0 &&
					!Startup2.GetAppState().GetServerConfig().bLs21Q3ALM.Equals (StringTable.Cjvtf0fWIq (35526)))
				{
					this.descriptionText.SetText (StringTable.Cjvtf0fWIq (35632) +
												Startup2.GetAppState().GetServerConfig().bLs21Q3ALM);
					this.descriptionText.Visible = true;
					this.savedDescription = this.descriptionText.GetText();
				}
				else
				{
					this.descriptionText.Text = "";
					this.descriptionText.Visible = false;
					this.savedDescription = "";
				}
			} // if (...)

			// Status-indicator hooks are added only in Server and License modes. The pre hook goes
			// to NotifyUi, and the post and start hooks go to OnLicenceChanged, which refreshes
			// the frame.
			if (Startup2.GetAppState().GetServiceSettings().Mode == ActivationState.ActivationMode.Server ||
				Startup2.GetAppState().GetServiceSettings().Mode == ActivationState.ActivationMode.License)
			{
				Startup2.GetProductManager().GetStatusIndicator().AddPreHook(new BaseInetWorker.Callback(this.NotifyUi));
				Startup2.GetProductManager().GetStatusIndicator().AddPostHook(new BaseInetWorker.Callback(this.OnLicenceChanged));
				Startup2.GetProductManager().GetStatusIndicator().AddStartHook(new BaseInetWorker.Callback(this.OnLicenceChanged));
			}

			// Registered in every mode. Status message 200 from the SOAP client starts or restarts
			// the refresh timer.
			Startup2.GetSoapClient().RegisterCallback (new CallBackMethod(OnStatusChanged));

			this.TopMost = false;
		} // OpenStartView Method


		/// <summary>
		/// Invoke is synchronous, so the caller waits until DoRefresh has finished on the UI
		/// thread.
		/// </summary>
		internal void OnLicenceChanged()
		{
			MethodInvoker obj;
			obj = new MethodInvoker(this.DoRefresh);
			this.Invoke (obj);
		} // OnLicenceChanged Method


		/// <summary>
		/// Invokes an empty delegate. The call returns once the UI thread has run it and has no
		/// other effect.
		/// </summary>
		internal void NotifyUi()
		{
			MethodInvoker obj;
			obj = new MethodInvoker (delegate { });
			this.Invoke (obj);
		} // NotifyUi Method


		/// <summary>
		/// Maps a view value to a new view instance. A value not listed returns null, which
		/// ShowView turns into an exception. DeactivationWeb and DeactivationWithoutWeb_ExternalPC
		/// share one wizard class and differ in its boolean argument.
		/// </summary>
		private ViewBase CreateView (View p_RequestedView)
		{
			ViewBase o_View = null;

			switch (p_RequestedView)
			{
			// License Manager
			case View.VwProductLicences :
				o_View = new ProductLicensesView ();
				break;
			case View.Logo :
				o_View = new LogoView ();
				break;
			case View.VwDeactivation :
				o_View = new DeactivationView ();
				break;
			// Deactivate with Web
			case View.DeactivationWeb :
				o_View = new VwProdDeactivWeb_WizardN (View.DeactivationWeb, false, this);
				break;
			// Deactivate without Web
			case View.VwDeactivationWithoutWeb :
				o_View = new DeactivationWithoutWebView ();
				break;
			case View.DeactivationWithoutWeb_ExportFile :
				o_View = new VwProdDeactivWithoutWeb_ExportFile ();
				break;
			case View.DeactivationWithoutWeb_ExternalPC :
				o_View = new VwProdDeactivWeb_WizardN (View.DeactivationWithoutWeb_ExternalPC, true, this);
				break;
			// Product Activation Wizard
			case View.VwProdActiv_InfoView :
				o_View = new ProductActivationInfoView ();
				break;
			case View.VwProdActiv_Web :
				o_View = new ProductActivationWebView (this);
				break;
			case View.VwActivationWithoutWeb :
				o_View = new ActivationView ();
				break;
			case View.VwExpActivationFileWizard :
				o_View = new ExportActivationWizard (View.VwExpActivationFileWizard, true, this);
				break;
			case View.VwActivationWithoutWeb_ActivateExternalPC :
				o_View = new VwProdActiv_WebWizardN (View.VwActivationWithoutWeb_ActivateExternalPC, true, this,
													 LicenceActivator.ActivationKind.WebActivationWithoutWeb);
				break;
			case View.VwActivationWithoutWeb_ImportActivationFile :
				o_View = new VwProdActiv_ImpActivationFile ();
				break;
			case View.VwProductUpdates :
				o_View = new ViewProductUpdates ();
				break;
			case View.VwAdmin :
				o_View = new AdminHeaderView ();
				break;
			case View.VwInternetOptions :
				o_View = new VwAdminInternetOptions ();
				break;
			case View.VwAdminNetworkAccessOptions:
				o_View = new VwAdminNetworkAccessOptions();
				break;
			case View.VwAdminNetwork :
				o_View = new NetworkServerView ();
				break;
			case View.AdminNetworkLic :
				o_View = new NetworkLicensesView ();
				break;
			case View.AdminNetworkUsers :
				o_View = new NetworkAdminLicensesView ();
				break;
			case View.AdminNetworkServiceOptions:
				o_View = new VwAdminNetworkServiceOptions ();
				break;
			case View.VwCustLicInfo :
				o_View = new LicenseWizard2 (this);
				break;
			case View.VwSetupActivation:
				o_View = new VwSetupActivation (this);
				break;
			} // switch
			
			return o_View;
		} // CreateView Function


		/// <summary>
		/// Static access through Instance. Nothing happens while Instance is null.
		/// </summary>
		internal static void SetDescription(string sText)
		{
			if (Instance != null)
			{
				Instance.descriptionText.SetText(sText);
			}
		} // SetDescription Method


		/// <summary>
		/// Takes a snapshot of the current footer text. RestoreDescription writes it back, and
		/// before any snapshot exists that is the empty string set by the constructor.
		/// </summary>
		internal static void SaveDescription()
		{
			if (Instance != null)
			{
				Instance.savedDescription = Instance.descriptionText.GetText();
			}
		} // SaveDescription Method


		internal static void RestoreDescription()
		{
			if (Instance != null)
			{
				Instance.descriptionText.SetText(Instance.savedDescription);
			}
		} // RestoreDescription Method


		//IsLocked
		internal static bool SendActivationRequest (string p_LicNbr, int p_SubObjId)
		{
			LicenceXmlBuilder o_ConfigureBizLogic = new LicenceXmlBuilder (Startup2.GetLogger());
			XmlDocument o_PostDoc = o_ConfigureBizLogic.CreateLicenceRequest (LicenseSettings.FctCmpFP);
			XmlNode o_PostNode = o_PostDoc.DocumentElement.SelectSingleNode (LicenseSettings.EndPoint ());

			XmlAttribute o_Attrib = null;
			o_Attrib = o_PostDoc.CreateAttribute (LicenseSettings.Fingerprint);
			o_Attrib.Value = p_LicNbr;
			o_PostNode.Attributes.Append (o_Attrib);

			o_Attrib = o_PostDoc.CreateAttribute (LicenseSettings.ResourceText28());
			o_Attrib.Value = p_SubObjId.ToString ();
			o_PostNode.Attributes.Append (o_Attrib);

			XmlDocument o_ReplyDoc = Startup2.GetSoapClient().Call (o_PostDoc);

			bool bLocked = false;

			// A missing reply node gives false. A missing attribute makes .Value throw, which the
			// catch turns into false.
			o_PostNode = o_ReplyDoc.DocumentElement.SelectSingleNode (LicenseSettings.EndPoint ());
			if (o_PostNode != null)
			{
				try
				{
					string p_IsLocked = o_PostNode.Attributes [LicenseSettings.ResourceText29 ()].Value;
					bLocked = p_IsLocked.Equals (StringTable.Cjvtf0fWIq (35662));
				}
				catch
				{
					/* Ignore */
				}
			}

			return bLocked;
		} // SendActivationRequest Funktion


		/// <summary>
		/// Entry point of the worker thread started by OnStartupTimerTick when core State is 0. It
		/// calls GetActivationState.
		/// </summary>
		internal static void RunActivationCheck()
		{
			string p_Error;
			p_Error = GetActivationState();
		} // RunActivationCheck Method


		/// <summary>
		/// Returns the core service's fingerprint string.
		/// </summary>
		internal static string GetActivationState()
		{
			string p_Error = "";

			p_Error = Startup2.GetProductManager().GetCoreService().GetFingerprint();
			return p_Error;
		} // GetActivationState Function


		/// <summary>
		/// Computes layoutRects from ClientSize and theme sizes. The header is always 22 high, the
		/// footer sits at the bottom above one margin, and the band between them is separated by a
		/// margin on each side. Non-embedded example with ClientSize 1084×611, margin 8 and footer
		/// 30: footer Y = 611 − 30 − 8 = 573, band Y = 22 + 8 = 30, band height = 573 − 22 − 16 =
		/// 535.
		/// </summary>
		internal void LayoutPanels()
		{
			int nHeaderHeight = Startup2.GetAppState().GetThemeSettings().GetTabHeight();
			int nFooterHeight = Startup2.GetAppState().GetThemeSettings().GetItemHeight();
			int nMarginsAndSpace = Startup2.GetAppState().GetThemeSettings().GetMargin();
			int p_NrOfPartitions = this.GetStatusFlags();

			// Embedded mode uses margin 4 and no footer, gives the tree a zero rectangle, and
			// makes the content rectangle equal to the band. Example with 900×450: header at Y 4
			// with bottom 26, footer Y 446, band Y 30 and height 446 − 26 − 8 = 412.
			if (Startup2.GetAppState().GetServiceSettings().Mode == ActivationState.ActivationMode.Embedded)
			{
				nHeaderHeight = 22;
				nMarginsAndSpace = 4;
				nFooterHeight = 0;

				for (int i = 0; i < 6; i++)
				{
					this.layoutRects[i].Width  = this.ClientSize.Width  -
												2 * nMarginsAndSpace;
					this.layoutRects[i].X      = nMarginsAndSpace;
				}

				this.layoutRects[0].Height  = nHeaderHeight;
				this.layoutRects[0].Y       = nMarginsAndSpace;

				this.layoutRects[2].Height  = nFooterHeight;
				this.layoutRects[2].Y       = this.ClientSize.Height - nFooterHeight - nMarginsAndSpace;

				this.layoutRects[1].Height  = layoutRects[2].Y -
											 layoutRects[0].Bottom -
											 2 * nMarginsAndSpace;
				this.layoutRects[1].Y       = layoutRects[0].Bottom +
											 nMarginsAndSpace;

				this.layoutRects[3].Width   = 0;
				this.layoutRects[3].X       = 0;
				this.layoutRects[3].Height  = 0;
				this.layoutRects[3].Y       = 0;

				this.layoutRects[4]         = this.layoutRects[1];
			}
			else
			{
				// Theme margin and footer height stay in effect here. Only the header height is
				// fixed.
				nHeaderHeight = 22;

				for (int i = 0; i < 5; i++)
				{
					this.layoutRects[i].Width  = this.ClientSize.Width  -
												2 * nMarginsAndSpace;
					this.layoutRects[i].X      = nMarginsAndSpace;
				}

				this.layoutRects[0].Height  = nHeaderHeight;
				this.layoutRects[0].Y       = 0;

				this.layoutRects[2].Height  = nFooterHeight;
				this.layoutRects[2].Y       = this.ClientSize.Height - nFooterHeight - nMarginsAndSpace;

				this.layoutRects[1].Height  = layoutRects[2].Y -
											 layoutRects[0].Bottom -
											 2 * nMarginsAndSpace;
				this.layoutRects[1].Y       = layoutRects[0].Bottom +
											 nMarginsAndSpace;

				// Without status flags the content fills the band to the right of the tree and the
				// status rectangle is empty. Content X is the tree's right edge plus one margin.
				if (p_NrOfPartitions == 0)
				{
					this.layoutRects[3].Height  = this.layoutRects[1].Height;
					this.layoutRects[3].Y       = this.layoutRects[1].Y;
					this.layoutRects[3].Width   = Startup2.GetAppState().GetThemeSettings().GetPanelWidth ();

					this.layoutRects[4].Height  = layoutRects[1].Height;
					this.layoutRects[4].Y       = layoutRects[1].Y;
					this.layoutRects[4].X       = layoutRects[3].Right +
												 nMarginsAndSpace;
					this.layoutRects[4].Width   = layoutRects[1].Width -
												 layoutRects[3].Right;

					this.layoutRects[5].Height  = 0;
					this.layoutRects[5].X       = 0;
					this.layoutRects[5].Width   = 0;
					this.layoutRects[5].Y       = 0;
				}
				else
				{
					// Partition height is flags × 22, taken from the bottom of the content area.
					// Example: band height 535 and 3 flags give 66, so content height is 469 and
					// the status rectangle starts at 30 + 469 = 499 with height 66.
					int nPartitionWidth = p_NrOfPartitions * 22;

					this.layoutRects[3].Height  = this.layoutRects[1].Height;
					this.layoutRects[3].Y       = this.layoutRects[1].Y;
					this.layoutRects[3].Width   = Startup2.GetAppState().GetThemeSettings().GetPanelWidth ();

					this.layoutRects[4].Height  = layoutRects[1].Height -
												 nPartitionWidth;
					this.layoutRects[4].Y       = layoutRects[1].Y;
					this.layoutRects[4].X       = layoutRects[3].Right +
												 nMarginsAndSpace;
					this.layoutRects[4].Width   = layoutRects[1].Width -
												 layoutRects[3].Right;

					this.layoutRects[5].Height  = nPartitionWidth;
					this.layoutRects[5].X       = layoutRects[3].Right +
												 nMarginsAndSpace;
					this.layoutRects[5].Width   = layoutRects[1].Width -
												 layoutRects[3].Right;
					this.layoutRects[5].Y       = layoutRects[3].Y +
												 layoutRects[4].Height;
				}
			} // if (...)
		} // LayoutPanels Method


		/// <summary>
		/// Recomputes layoutRects and applies them. Every cached view goes to rect 4 and the tree
		/// to rect 3. The footer text is placed at the footer's left, one exit-link high, ending 32
		/// pixels before the exit link. The status panel gets rect 5.
		/// </summary>
		private void ArrangeControls ()
		{
			this.LayoutPanels ();

			if (Startup2.GetAppState().GetServiceSettings().Mode == ActivationState.ActivationMode.Embedded)
			{
				for (int i = 0; i < this.views.Count; i++)
				{
					this.views [i].Size     = this.layoutRects [4].Size;
					this.views [i].Location = this.layoutRects [4].Location;
				}
				if (this.treeView != null)
				{
					this.treeView.Size     = this.layoutRects [3].Size;
					this.treeView.Location = this.layoutRects [3].Location;
				}

				// View for Help/Plus/...-Labels and Help-Text
				this.descriptionText.Left   = this.layoutRects [2].Left;
				this.descriptionText.Top    = this.layoutRects [2].Top;
				this.descriptionText.Height = this.exitLink.Height;
				// In embedded mode the hidden exit link is not moved, but its Left still bounds
				// the footer text width.
				this.descriptionText.Width  = this.exitLink.Left - 32 -
										 this.descriptionText.Left;
			}
			else
			{
				for (int i = 0; i < this.views.Count; i++)
				{
					this.views [i].Size     = this.layoutRects [4].Size;
					this.views [i].Location = this.layoutRects [4].Location;
				}
				if (this.treeView != null)
				{
					this.treeView.Size     = this.layoutRects [3].Size;
					this.treeView.Location = this.layoutRects [3].Location;
				}

				// Exit Label
				this.exitLink.Left = this.layoutRects [2].Right -
									  this.exitLink.Width;
				// The exit link sits in the bottom-right corner of the footer rectangle. The
				// footer text width below depends on this position, so the exit link is placed
				// first.
				this.exitLink.Top  = this.layoutRects [2].Bottom -
									  this.exitLink.Height;

				// View for Help/Plus/...-Labels and Help-Text
				this.descriptionText.Left   = this.layoutRects [2].Left;
				this.descriptionText.Top    = this.layoutRects [2].Top;
				this.descriptionText.Height = this.exitLink.Height;
				this.descriptionText.Width  = this.exitLink.Left - 32 -
										 this.descriptionText.Left;
			}

			// Status panel
			this.statusPanel.Left   = this.layoutRects [5].X;
			// Copied from rect 5 in both modes. When no status flags are set, rect 5 is empty.
			this.statusPanel.Top    = this.layoutRects [5].Y;
			this.statusPanel.Width  = this.layoutRects [5].Width;
			this.statusPanel.Height = this.layoutRects [5].Height;
		} // ArrangeControls Method


		/// <summary>
		/// Delegates to the tree navigator's ClearView.
		/// </summary>
		internal void NavigateTo (View p_View)
		{
			this.treeView.ClearView(p_View);
		} // NavigateTo Method


		internal void NavigateToContent (View p_View)
		{
			this.treeView.ShowView(p_View);
		} // NavigateToContent Method


		/// <summary>
		/// Requests a normal close, so the OnClosing checks still apply.
		/// </summary>
		void IExitControls.LmClose()
		{
			this.Close ();
		} // IExitControls.LmClose Method


		/// <summary>
		/// True uses the theme hover colour and underline-on-hover. False keeps the active colour
		/// equal to the link colour and never underlines. Enabled is not changed, so a click still
		/// raises LinkClicked.
		/// </summary>
		void IExitControls.SetStateExitControls (bool State)
		{
			if (State)
			{
				this.exitLink.LinkColor = Startup2.GetAppState().GetThemeSettings().GetLinkColor();
				this.exitLink.ActiveLinkColor = Startup2.GetAppState().GetThemeSettings().GetHoverColor();
				this.exitLink.LinkBehavior = LinkBehavior.HoverUnderline;
			}
			else
			{
				this.exitLink.LinkColor = Startup2.GetAppState().GetThemeSettings().GetLinkColor();
				this.exitLink.ActiveLinkColor = Startup2.GetAppState().GetThemeSettings().GetLinkColor();
				this.exitLink.LinkBehavior = LinkBehavior.NeverUnderline;
			} // if (...)
		} // IExitControls.SetStateExitControls Method


		/// <summary>
		/// Returns false until startup has set initState to 3. After that it returns the CanSwitch
		/// answer of the cached view matching currentView, or true when no cached view matches.
		/// </summary>
		internal bool CanLeaveCurrentView (View p_NewView)
		{
			bool bOK = true;

			if (miroTorMainFrame.initState < 3)
				bOK = false;
			else
			{
				for (int i = 0; i < this.views.Count; i++)
				{
					if (this.currentView == this.views[i].GetCurrentView())
					{
						bOK = this.views[i].CanSwitch();
						break;
					}
				} // for i
			} // if (...)

			return bOK;
		} // CanLeaveCurrentView Method


		/// <summary>
		/// Does nothing and returns null when the requested view is already current. Otherwise it
		/// takes the cached view or creates one, adds it to views and Controls at rect 4, shows it,
		/// hides the previous view, and records the new currentView. If CreateView returns null, it
		/// throws.
		/// </summary>
		internal ViewBase ShowView (View p_NewView)
		{
			ViewBase o_NewView = null;

			try
			{
				if (this.currentView != p_NewView)
				{
					for (int i = 0; i < this.views.Count && o_NewView == null; i++)
					{
						if (p_NewView == this.views [i].GetCurrentView ())
							o_NewView = this.views [i];
					} // for i

					if (o_NewView == null)
					{
						// The wait cursor is used only while a new view is being built. Both the
						// catch and the finally put the arrow back.
						this.Cursor = Cursors.WaitCursor;
						o_NewView = CreateView (p_NewView);
						if (o_NewView != null)
						{
							this.views.Add (o_NewView);

							this.Controls.Add (o_NewView);
							o_NewView.Size = this.layoutRects [4].Size;
							o_NewView.Location = this.layoutRects [4].Location;
						}
					}

					if (o_NewView == null)
						throw (new Exception (StringTable.Cjvtf0fWIq (35674)));

					// The new view is shown and brought to front before the old one is hidden, so
					// there is never a moment with no view visible.
					o_NewView.BringToFront ();
					o_NewView.Show ();

					for (int i = 0; i < this.views.Count; i++)
					{
						if (this.currentView == this.views [i].GetCurrentView ())
						{
							this.views [i].Hide ();
							break;
						}
					} // for i

					this.currentView = p_NewView;

					// These views get DoUpdate each time they become current. Other views update
					// only through their own creation.
					switch (p_NewView)
					{
					case View.VwProductLicences :
						this.UpdateView (p_NewView);
						break;
					case View.VwProdActiv_Web :
						this.UpdateView (p_NewView);
						break;
					case View.DeactivationWeb :
						this.UpdateView (p_NewView);
						break;
					case View.DeactivationWithoutWeb_ExportFile :
						this.UpdateView (p_NewView);
						break;
					case View.DeactivationWithoutWeb_ExternalPC :
						this.UpdateView (p_NewView);
						break;
					case View.VwExpActivationFileWizard :
						this.UpdateView (p_NewView);
						break;
					case View.VwActivationWithoutWeb_ImportActivationFile :
						this.UpdateView (p_NewView);
						break;
					} // switch
				}
			} // try
			catch
			{
				// Resets the cursor before rethrowing. The finally block repeats the reset on the
				// normal path.
				this.Cursor = Cursors.Arrow;
				throw;
			} // catch
			finally
			{
				this.Cursor = Cursors.Arrow;
			} // finally

			return o_NewView;
		} // ShowView Method


		/// <summary>
		/// Calls DoUpdate on the first cached view with the given value. It does nothing if that
		/// view has not been created.
		/// </summary>
		internal void UpdateView (View p_View)
		{
			for (int i = 0; i < this.views.Count; i++)
			{
				if (this.views [i].GetCurrentView () == p_View)
				{
					this.views [i].DoUpdate ();
					break;
				}
			} // for i
		} // UpdateView Method


		#region Overridden Methods

		/// <summary>
		/// Fills the whole client area with a backward-diagonal gradient from the theme light blue
		/// to deep blue, drawn over the base background.
		/// </summary>
		protected override void OnPaintBackground (PaintEventArgs e)
		{
			base.OnPaintBackground (e);

			Rectangle r = new Rectangle (0, 0, this.ClientSize.Width, this.ClientSize.Height);
			// A zero width or height would make the LinearGradientBrush constructor throw, so
			// painting is skipped in that case.
			if (this.ClientSize.Width != 0 && this.ClientSize.Height != 0)
			{
				LinearGradientBrush brush = new LinearGradientBrush
					(r, Startup2.GetAppState().GetThemeSettings().GetLightBlueColor(),
					 Startup2.GetAppState().GetThemeSettings().GetDeepBlueColor(),
					 LinearGradientMode.BackwardDiagonal);
				e.Graphics.FillRectangle (brush, 0, 0, this.ClientSize.Width, this.ClientSize.Height);
			}
		} // OnPaintBackground Methode


		/// <summary>
		/// The empty override does not call the base method, so this form never raises SizeChanged.
		/// Layout is driven by ClientSizeChanged and ResizeEnd instead.
		/// </summary>
		protected override void OnSizeChanged (EventArgs e)
		{
		} // OnSizeChanged Method


		/// <summary>
		/// Cancels closing while the SOAP client is processing a call, or while CanLeaveCurrentView
		/// refuses. That includes the whole startup phase before initState reaches 3.
		/// </summary>
		protected override void OnClosing (System.ComponentModel.CancelEventArgs e)
		{
			if (Startup2.GetSoapClient().State == ServiceCaller.CallStatus.Processing)
			{
				e.Cancel = true;
				return;
			}
			if (!this.CanLeaveCurrentView (this.currentView))
			{
				e.Cancel = true;
				return;
			}
		} // OnClosing Method

		#endregion Overridden Methods


		#region Eventhandling

		/// <summary>
		/// Goes through Close, so the OnClosing checks apply to the exit link as well.
		/// </summary>
		private void linkExit_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			this.Close ();
		} // linkExit_LinkClicked Method


		/// <summary>
		/// Writes left, top, width and height with the same separator that InitializeFrame splits
		/// on, then saves the storage document.
		/// </summary>
		private void MainFrame_FormClosing(System.Object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			List <string> p_Key = new List <string> ();
			p_Key.Add (LicenceStorage.Mainframe);
			string p_SizeInPercent = this.Left.ToString () + StringTable.Cjvtf0fWIq (24372) + this.Top.ToString () + StringTable.Cjvtf0fWIq (24372) +
									 this.Width.ToString () + StringTable.Cjvtf0fWIq (24372) + this.Height.ToString ();
			LicenceStorage.SetAttributeValue (p_Key, LicenceStorage.Pos,
				p_SizeInPercent);
			LicenceStorage.SaveDocument ();
		} // MainFrame_FormClosing Method


		/// <summary>
		/// Marks the start of a drag resize, during which ClientSizeChanged skips the layout.
		/// </summary>
		private void MainFrame_ResizeBegin(System.Object sender, System.EventArgs e)
		{
			this.resizing = true;
		} // MainFrame_ResizeBegin Method


		/// <summary>
		/// Lays out once when the drag ends, then invalidates the frame and its children.
		/// </summary>
		private void MainFrame_ResizeEnd(System.Object sender, System.EventArgs e)
		{
			this.ArrangeControls ();
			this.Invalidate (true);
			this.resizing = false;
		} // MainFrame_ResizeEnd Method


		/// <summary>
		/// Repaints only the form itself during resizing, because ResizeRedraw is off.
		/// </summary>
		private void MainFrame_Resize(System.Object sender, System.EventArgs e)
		{
			this.Invalidate (false);
		} // MainFrame_Resize Method


		/// <summary>
		/// Covers size changes that are not drags, such as maximize, restore, or the ClientSize set
		/// in InitializeFrame. Its handler is attached only after the designer has set the initial
		/// ClientSize.
		/// </summary>
		private void MainFrame_ClientSizeChanged(System.Object sender, System.EventArgs e)
		{
			if (!this.resizing)
			{
				this.ArrangeControls ();
				this.Invalidate (true);
			}
		} // MainFrame_ClientSizeChanged Method


		/// <summary>
		/// Shows the wait cursor, then returns. The startup work runs 10 ms later from the timer
		/// tick.
		/// </summary>
		private void MainFrame_Load(System.Object sender, System.EventArgs e)
		{
			SetCursor (Cursors.WaitCursor);

			startupTimer = new Timer ();
			startupTimer.Tick += new EventHandler (OnStartupTimerTick);
			startupTimer.Interval = 10;
			startupTimer.Start ();
		} // MainFrame_Load Method


		/// <summary>
		/// Recursively deletes a temporary subfolder whose name comes from the config provider. Any
		/// error is ignored.
		/// </summary>
		private void MainFrame_FormClosed(System.Object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
			try
			{
				string p_AppTempPath = Path.GetTempPath ();
				p_AppTempPath += Startup2.GetConfigProvider().RlMry714lXF ();

				if (Directory.Exists (p_AppTempPath) == true)
				{
					Directory.Delete (p_AppTempPath, true);
				}
			}
			catch
			{
				/* Error ignored! */
			}
		} // MainFrame_FormClosed Method


		private void statusLabel_Click(object sender, EventArgs e)
		{ }


		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose ();
			} // if (...)

			base.Dispose (disposing);
		} // Dispose Method


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent ()
		{
			System.ComponentModel.ComponentResourceManager p_Resource = new System.ComponentModel.ComponentResourceManager (typeof (miroTorMainFrame));

			this.statusPanel     = new GradientPanel ();
			this.statusLabel     = new StyledLabel ();
			this.infoLink     = new InfoLinkLabel ();
			this.helpLink     = new HelpLinkLabel ();
			this.exitLink     = new HyperlinkLabel ();

			this.descriptionText      = new UserControl_DescriptionText ();

			// Layout is suspended while children are added and resumed with a single PerformLayout
			// at the end.
			this.statusPanel.SuspendLayout ();
			this.SuspendLayout ();

			// 
			// statusPanel
			// 
			this.statusPanel.BackColor = Color.Transparent;
			this.statusPanel.Controls.Add (this.statusLabel);
			this.statusPanel.Location = new System.Drawing.Point (13, 488);
			this.statusPanel.Name = StringTable.Cjvtf0fWIq (35702);
			this.statusPanel.Padding = new Padding (6, 0, 0, 0);
			this.statusPanel.Size = new System.Drawing.Size (200, 44);
			this.statusPanel.TabIndex = 15;
			// 
			// statusLabel
			// 
			this.statusLabel.BackColor = Color.Transparent;
			this.statusLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.statusLabel.Font = new Font (StringTable.Cjvtf0fWIq (24872), 9.25F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
			this.statusLabel.ForeColor = Color.Black;
			this.statusLabel.Location = new System.Drawing.Point (6, 0);
			this.statusLabel.Name = StringTable.Cjvtf0fWIq (35746);
			this.statusLabel.Size = new System.Drawing.Size (194, 44);
			this.statusLabel.TabIndex = 0;
			this.statusLabel.Text = StringTable.Cjvtf0fWIq (35778);
			this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.statusLabel.Click += new EventHandler (statusLabel_Click);
			// 
			// infoLink
			// 
			this.infoLink.ActiveLinkColor = Color.FromArgb (0, 106, 202);
			this.infoLink.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.infoLink.BackColor = Color.Transparent;
			this.infoLink.DisabledLinkColor = Color.FromArgb (160, 160, 160);
			this.infoLink.Font = new Font (StringTable.Cjvtf0fWIq (24872), 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
			this.infoLink.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.infoLink.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.infoLink.LinkColor = Color.FromArgb (0, 106, 202);
			this.infoLink.Location = new System.Drawing.Point (1036, 5);
			this.infoLink.Name = StringTable.Cjvtf0fWIq (35800);
			this.infoLink.Padding = new System.Windows.Forms.Padding (2, 1, 2, 2);
			this.infoLink.Size = new System.Drawing.Size (44, 23);
			this.infoLink.TabIndex = 10;
			this.infoLink.TabStop = true;
			this.infoLink.Text = StringTable.Cjvtf0fWIq (35824);
			this.infoLink.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// helpLink
			// 
			this.helpLink.ActiveLinkColor = Color.FromArgb (0, 106, 202);
			this.helpLink.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.helpLink.BackColor = Color.Transparent;
			this.helpLink.DisabledLinkColor = Color.FromArgb (160, 160, 160);
			this.helpLink.Font = new Font (StringTable.Cjvtf0fWIq (24872), 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
			this.helpLink.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.helpLink.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.helpLink.LinkColor = Color.FromArgb (0, 106, 202);
			this.helpLink.Location = new System.Drawing.Point (994, 5);
			this.helpLink.Name = StringTable.Cjvtf0fWIq (35836);
			this.helpLink.Padding = new System.Windows.Forms.Padding (2, 1, 2, 2);
			this.helpLink.Size = new System.Drawing.Size (50, 23);
			this.helpLink.TabIndex = 0;
			this.helpLink.TabStop = true;
			this.helpLink.Text = StringTable.Cjvtf0fWIq (35860);
			this.helpLink.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// exitLink
			// 
			this.exitLink.ActiveLinkColor = Color.FromArgb (0, 106, 202);
			this.exitLink.AutoSize = true;
			this.exitLink.BackColor = Color.Transparent;
			this.exitLink.DisabledLinkColor = Color.FromArgb (160, 160, 160);
			this.exitLink.Font = new Font (StringTable.Cjvtf0fWIq (24872), 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
			this.exitLink.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.exitLink.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.exitLink.LinkColor = Color.FromArgb (0, 106, 202);
			this.exitLink.Location = new System.Drawing.Point (1036, 535);
			this.exitLink.Name = StringTable.Cjvtf0fWIq (35872);
			this.exitLink.Padding = new System.Windows.Forms.Padding (2, 1, 2, 2);
			this.exitLink.Size = new System.Drawing.Size (36, 20);
			this.exitLink.TabIndex = 12;
			this.exitLink.TabStop = true;
			this.exitLink.Text = StringTable.Cjvtf0fWIq (35896);
			this.exitLink.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.exitLink.LinkClicked += new LinkLabelLinkClickedEventHandler (linkExit_LinkClicked);
			// 
			// descriptionText
			// 
			this.descriptionText.BackColor = Color.Transparent;
			this.descriptionText.Location = new System.Drawing.Point (13, 538);
			this.descriptionText.Name = StringTable.Cjvtf0fWIq (35908);
			this.descriptionText.Size = new System.Drawing.Size (357, 31);
			this.descriptionText.TabIndex = 9;
			// 
			// miroTorMainFrame
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = Color.White;
			this.ClientSize = new System.Drawing.Size (1084, 611);
			this.Controls.Add (this.statusPanel);
			this.Controls.Add (this.infoLink);
			this.Controls.Add (this.helpLink);
			this.Controls.Add (this.exitLink);
			this.Controls.Add (this.descriptionText);
			this.Icon = ((System.Drawing.Icon)(p_Resource.GetObject (StringTable.Cjvtf0fWIq (27514))));
			this.MinimumSize = new System.Drawing.Size (1100, 650);
			this.Name = StringTable.Cjvtf0fWIq (35968);
			// Manual placement lets InitializeFrame apply the saved bounds. It switches to
			// CenterScreen when nothing was saved.
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = StringTable.Cjvtf0fWIq (9712);
			this.FormClosing += new FormClosingEventHandler (MainFrame_FormClosing);
			this.FormClosed += new FormClosedEventHandler (MainFrame_FormClosed);
			this.Load += new EventHandler (MainFrame_Load);
			this.ResizeBegin += new EventHandler (MainFrame_ResizeBegin);
			this.ResizeEnd   += new EventHandler (MainFrame_ResizeEnd);
			this.ClientSizeChanged += new EventHandler (MainFrame_ClientSizeChanged);
			this.Resize += new EventHandler (MainFrame_Resize);
			this.statusPanel.ResumeLayout (false);
			this.ResumeLayout (false);
			this.PerformLayout ();
		} // InitializeComponent Method
		#endregion

		#endregion Eventhandling


		/// <summary>
		/// The first call creates a 1000 ms timer, and later calls restart it. Because
		/// OnRefreshTick stops the timer, a burst of status messages leads to a single refresh one
		/// second after the last one. Example: messages at 0 s and 0.5 s refresh at 1.5 s.
		/// </summary>
		private void StartRefreshTimer()
		{
			if (this.refreshTimer == null)
			{
				this.refreshTimer = new Timer ();
				this.refreshTimer.Tick += new EventHandler (OnRefreshTick);
				this.refreshTimer.Interval = 1000;
				this.refreshTimer.Enabled = true;
				this.refreshTimer.Start ();
			}
			else
			{
				this.refreshTimer.Stop ();
				this.refreshTimer.Start ();
			} // if (...)
		} // StartRefreshTimer Method


		/// <summary>
		/// UI-thread target invoked by OnLicenceChanged. It re-lays out the frame and rebuilds the
		/// status text.
		/// </summary>
		private void DoRefresh()
		{
			this.RefreshView ();
		} // DoRefresh Method
	} // miroTorMainFrame Class
} // Namespace
