/*
 * Runs a three-page wizard in which the user picks license keys and sends them as a report to a
 * server, then sees the reports page. One LicenseReportStore, Session, is shared by every page and
 * by the background send, and is the only state they exchange. DoNavigate checks which page
 * transitions are allowed and loads the key list when moving to page 0. The send runs on a worker
 * thread, and a UI timer polls Session.RequestStatus to move the wizard on once the job stops
 * running. CanSwitch writes the key list back to LicenceStorage each time it is asked.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using miroTor;
using ExitControls;
using InfoPages;
using Launcher;
using LicenceActivation;
using LicenceStore;
using LicenceXml;
using LicenseReports;
using LicenseResources;
using LicensingCore;
using ReportPages;
using ResourceStrings;

namespace CustomLicense
{
	internal class LicenseWizard2 : VwWizardN
	{
		#region Constructor/Destructor

		/// <summary>
		/// Created before the pages because every page receives it in its constructor.
		/// </summary>
		internal LicenseReportStore Session;
		private System.ComponentModel.IContainer components = null;
		
		public LicenseWizard2(IExitControls exitControls): base(ViewBase.View.VwCustLicInfo,exitControls)
		{
			// The 750 ms refresh timer is registered here; the send later starts it and
			// OnRefreshTimer stops it again.
			Session=new LicenseReportStore(Startup2.GetLogger());

			//状態確認用タイマーを設定
			StartRefreshTimer(750, new System.EventHandler(OnRefreshTimer));

			InitializeComponent();
			statusFormat=miroTor.Properties.Resources.VwHeadLineText_CustomLicenseInformation;

			AddPages();
			//ページの初期化
			InitializePages();
			//最初のページ
			DoNavigate(currentPage,currentPage);
			//コントロールを更新する
			UpdateButtons();
		}

		private void AddPages()
		{
			// The order of these calls sets the page indexes 0, 1 and 2 that DoNavigate and
			// OnRefreshTimer step through.
			AddPage(new LmPage_CustLicKeys(Session));

			AddPage(new InfoPage(Session));

			AddPage(new ReportsPage(Session));
		}
	
		
		private void InitializePages()
		{
			LayoutControls();
		}

		#endregion


		#region Routine of IWizardForm
		
		internal override void DoUpdateWizardControls()
		{
			UpdateButtons();
		}

		private void OnSizeChanged(object sender, System.EventArgs e)
		{
			InitializePages();
		}

		private void UpdateButtons()
		{
			// The status line gets currentPage+1 rather than the zero-based index.
			UpdateStatus(currentPage+1);
			ShowCurrentPage();
			
			bool bExit=true;
			// Returning to the first page is blocked on page 0 and for as long as a send job is
			// running.
			bool bCanFirst=(currentPage!=0)&&Session.RequestStatus!=LicenceActivator.JobStatus.Running;
			bool bCanNext=false;
			bool bCanPrev=false;
			switch (pages[currentPage].IsPage)
			{
				case LmPage.PageType.CustLicKeys:
					// The selection is checked again on every refresh, so Next only becomes
					// available once Session.AllValid holds.
					Session.ValidateSelected();
					bCanNext=Session.AllValid;
					bCanPrev=false;
					break;

				case LmPage.PageType.WebCall:
					bCanNext=(Session.RequestStatus==LicenceActivator.JobStatus.Completed);
					bCanPrev=(Session.RequestStatus!=LicenceActivator.JobStatus.Running);
					// The exit controls stay disabled on the WebCall page while its job can still
					// change state.
					bExit=false;
					break;

				case LmPage.PageType.CustLicReports:
					bCanNext=false;
					bCanPrev=false;
					break;

				default:
					bCanNext=true;
					bCanPrev=true;
					break;

			}

			SetFirstEnabled(bCanFirst);
			SetNextEnabled(bCanNext);
			SetPreviousEnabled(bCanPrev);
			SetExitControlsState(bExit);
		}
		

		internal override void DoNavigate(int current, int next)
		{
			bool bOK=false;

			// Any navigation to page 0, including the initial self-navigation in the constructor
			// when currentPage is 0, refills the key list.
			if (next==0)
			{
				LoadReportEntries();
			}

			// From the key page the only allowed moves are to WebCall, which starts the send, or
			// back to itself. From the reports page only the key page is allowed, and WebCall
			// allows any target. A page type not listed leaves bOK false.
			switch (pages[current].IsPage)
			{
				case LmPage.PageType.CustLicKeys:
					if (pages[next].IsPage==LmPage.PageType.WebCall)
					{
						bOK=StartReporting();
					}
					else if (pages[next].IsPage==LmPage.PageType.CustLicKeys)
					{
						bOK=true;
					}
					else
						bOK=false;
					break;
				case LmPage.PageType.WebCall:
					bOK=true;
					break;
				case LmPage.PageType.CustLicReports:
					if (pages[next].IsPage==LmPage.PageType.CustLicKeys)
					{
						bOK=true;
					}
					else
						bOK=false;
					break;

			}

			if (bOK)
			{
				try
				{
					Startup2.MainFrame.SetCursor(Cursors.WaitCursor);
					// Next stays disabled until the UpdateButtons call below works out its real
					// state for the new page.
					SetNextEnabled(false);
					currentPage=next;
					pages[next].DoUpdate();
				}
				finally
				{
					Startup2.MainFrame.SetCursor(Cursors.Arrow);
				}
			}

			UpdateButtons();
		}

		internal override bool CanSwitch()
		{
			bool bResult=true;
			if (currentPage>=0 && currentPage<pages.Count)
			{
				if (pages[currentPage].IsPage==LmPage.PageType.WebCall)
				{
					bResult=Session.RequestStatus==LicenceActivator.JobStatus.Aborted
						|| Session.RequestStatus==LicenceActivator.JobStatus.Completed;
				}
			}
			// Saving happens even when bResult is false, so the key list is written back whether
			// or not the switch is allowed.
			SaveReportEntries();
			return bResult;
		}

		#endregion

		#region AutoPilot

		private void OnRefreshTimer(object sender, EventArgs e)
		{
			// Once the worker has set Completed or Aborted, the timer stops itself, and only a
			// LicenseReport job moves the wizard. For example, Completed on page 1 calls
			// DoNavigate(1, 2) to show the reports. Aborted calls DoNavigate(1, 1), which stays on
			// the page and refreshes it.
			if (Session.RequestStatus!=LicenceActivator.JobStatus.Running)
			{
				Session.StatusMessage=string.Empty;

				refreshTimer.Stop();
				if (Session.CheckResult==LicenceActivator.JobKind.LicenseReport)
				{
					if (Session.RequestStatus==LicenceActivator.JobStatus.Completed)
						DoNavigate(currentPage,currentPage+1);
					else if (Session.RequestStatus==LicenceActivator.JobStatus.Aborted)
						DoNavigate(currentPage,currentPage);
				}
				
				//画面ボタンの更新
				UpdateButtons();
			}
			else
			{
				Session.StatusMessage=miroTor.Properties.Resources.IPCommMsgText_CallInfoNeedTime;
					
				// While the job runs, StringTable entry 33026 is appended to ServerPath on each
				// tick, and the text goes back to a single copy once its length is 20. The page is
				// then redrawn.
				if (Session.ServerPath.Length==20)
					Session.ServerPath=StringTable.GetString(33026);
				else
					Session.ServerPath=Session.ServerPath+StringTable.GetString(33026);

				pages[currentPage].DoUpdate();
			}
		}

		private bool StartReporting()
		{
			// All Session fields are set before the thread starts, so the first timer tick already
			// sees Running and CheckResult tells it to advance after the job.
			Session.ServerAddress=serviceCallMessage;
			Session.ServerPath=StringTable.GetString(33026);
			Session.StatusMessage=miroTor.Properties.Resources.IPCommMsgText_CallInfoNeedTime;
			Session.CheckResult=LicenceActivator.JobKind.LicenseReport;
			Session.RequestStatus=LicenceActivator.JobStatus.Running;

			StartConnectionTask();
			return true;
		}

		private void StartConnectionTask()
		{
			ThreadStart myStart=new ThreadStart(SendReports);
			Thread myThread=new Thread(myStart);
			// The worker gets the UI thread's culture, so strings and messages built there use the
			// same language.
			myThread.CurrentCulture=Thread.CurrentThread.CurrentCulture;
			myThread.CurrentUICulture=Thread.CurrentThread.CurrentUICulture;
			myThread.Start();
			refreshTimer.Start();
		}

		private void SendReports()
		{
			Exception oEx=null;
			XmlDocument oRequest=null;
			XmlDocument oResult=null;
			try
			{
				Startup2.LogEvent(2204,"");
				oRequest=Session.BuildReportsXml();
				oResult=Startup2.GetSoapClient().Call(oRequest);
				Session.LoadFromXml(oResult);
				// Completed is set only after the response has been loaded into Session, so the
				// timer never advances before the data is there.
				Session.RequestStatus=LicenceActivator.JobStatus.Completed;
			}
			catch (Exception exp)
			{
				oEx=exp;
				// On failure the exception text is kept in ServerAddress, the job is marked
				// Aborted and the export state is set to Fail.
				Session.ServerAddress=oEx.Message;
				Session.RequestStatus=LicenceActivator.JobStatus.Aborted;
				//ログに出力
				Startup2.LogEvent(-1,StringTable.GetString(1176)+oEx.Message);
				Session.ExportState=LicenceActivator.ExportStatus.Fail;

			}
		
			// ServerPath is cleared whether the send succeeded or failed.
			Session.ServerPath=string.Empty;
		}

		#endregion
		

		#region 請求キー入力のリスト

		private void LoadReportEntries()
		{
			// A list that already has entries is kept as it is, so stored and server keys are
			// merged only the first time.
			if (Session.EntryLists[0].Count > 0) return;
			Session.EntryLists[0].Clear();

			// ライセンス情報取得する
			//-----------------------------------------------------
			List<string> oPath=new List<string>();
			oPath.Add(StringTable.GetString(3044));
			XmlNodeList oReqNodes=LicenceStorage.SelectNodeList(oPath,StringTable.GetString(3056));
			if (oReqNodes != null)
			{
				// At most 500 stored nodes are read. A node without the key attribute throws here,
				// because this line is outside the try below.
				for (int i = 0; i < oReqNodes.Count && i < 500; i++) 
				{
					LicenseReportStore.ReportEntry cI=
						new LicenseReportStore.ReportEntry(oReqNodes[i].Attributes[StringTable.GetString(32402)].Value.ToString());
					XmlAttribute oAttr=null;
					try 
					{
						oAttr=oReqNodes[i].Attributes[StringTable.GetString(32410)];
						if (oAttr != null)
							cI.IsSelected=(oAttr.Value != null ? oAttr.Value.ToString().Equals(StringTable.GetString(21840)) : true);
						oAttr=oReqNodes[i].Attributes[StringTable.GetString(24702)];
						if (oAttr != null)															 
							cI.Note=(oAttr.Value != null ? oAttr.Value.ToString() : string.Empty);
					} 
					catch 
					{
						// ignore
					}

					Session.EntryLists[0].Add(cI);
				}
			}
			// 一時ライセンス情報を取り出す
			//-----------------------------------------------------
			LicenceXmlBuilder waFile=new LicenceXmlBuilder(Startup2.GetLogger());
			XmlDocument oRequestXml=waFile.CreateLicenceRequest(LicenseSettings.FctGetLicKeys);
			XmlDocument oResponseDoc=Startup2.GetSoapClient().Call(oRequestXml);
			if (oResponseDoc != null) 
			{
				XmlNode oResponseNode = oResponseDoc.DocumentElement.SelectSingleNode(LicenseSettings.GetResponseXPath());
				if (oResponseNode != null) 
				{
					XmlNodeList oCustReqNodes = oResponseNode.SelectNodes(ResourceNames.Key);
					if (oCustReqNodes != null)
					{
						// Server keys merge into the list: a key already stored gets SortOrder 1,
						// a new one is added with defaults, and empty keys are skipped.
						for (int i = 0; i < oCustReqNodes.Count; i++) 
						{
							string lKey=oCustReqNodes[i].Attributes[LicenseSettings.SerialNumber].Value.ToString();
							if (lKey.Length > 0)
							{
								bool found = false;
								for (int j = 0; j < Session.EntryLists[0].Count && !found; j++) 
								{
									found = lKey.Equals(Session.EntryLists[0][j].ProductKey);
									if (found) 
									{
										Session.EntryLists[0][j].SortOrder = 1;
									}
								}

								// 見つからなかった
								if (!found) 
								{
									// 新規
									LicenseReportStore.ReportEntry cI
										=new LicenseReportStore.ReportEntry(lKey);
									Session.EntryLists[0].Add(cI);
								}
							}
						}
					}
				}
			}

			Session.ValidateSelected();
		}

		#endregion

		// 一時Keyファイルを保存する
		private void SaveReportEntries()
		{
			List<string> oPath=new List<string>();
			oPath.Add(StringTable.GetString(3044));
			XmlDocument oDoc = new XmlDocument();
			List<XmlNode> ocList = new List<XmlNode>();

			for (int i=0; i<Session.EntryLists[0].Count; i++) 
			{
				// Entries with an empty key are not written. Each written node keeps the key, the
				// selection and the note, the same attributes that LoadReportEntries reads back.
				if (Session.EntryLists[0][i].ProductKey.Length > 0) 
				{
					XmlNode oNode = oDoc.CreateElement(StringTable.GetString(3056));
					XmlAttribute oAttr = oDoc.CreateAttribute(StringTable.GetString(32402));
					oAttr.Value = Session.EntryLists[0][i].ProductKey;
					oNode.Attributes.Append(oAttr);
					oAttr = oDoc.CreateAttribute(StringTable.GetString(32410));
					oAttr.Value = (Session.EntryLists[0][i].IsSelected ?	StringTable.GetString(21840)
						: StringTable.GetString(21834));
					oNode.Attributes.Append(oAttr);
					oAttr = oDoc.CreateAttribute(StringTable.GetString(24702));
					oAttr.Value = Session.EntryLists[0][i].Note;
					oNode.Attributes.Append(oAttr);
					ocList.Add(oNode);
				}
			}

			// The stored children under the path are replaced by this list, so entries left out
			// here are dropped from the saved document.
			LicenceStorage.ReplaceChildNodes(oPath,ocList);
			LicenceStorage.SaveDocument();
		}

		#region クローズの処理
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// The SizeChanged handler re-runs page layout each time the wizard is resized.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.Name = StringTable.GetString(33034);
			this.SizeChanged += new System.EventHandler(this.OnSizeChanged);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
