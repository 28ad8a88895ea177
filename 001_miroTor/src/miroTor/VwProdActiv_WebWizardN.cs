/*
 * Runs a multi-page licence activation wizard in which every page shares one LicenceActivator. The
 * constructor picks the headline, builds and configures the activator according to the activation
 * mode, and then creates the page sequence. Moving forward onto a request page starts a worker
 * thread that builds an XML request and sends it through the SOAP client. A refresh timer on the
 * view polls the activator's RequestStatus and, once it is no longer CallInfoRunning, processes
 * the answer and navigates. Button and exit-control states are recomputed from the current page
 * type and the activator's flags after each navigation.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Threading;
using Activation;
using App.StatusPages;
using ExitControls;
using InternetActivation;
using Labels2;
using Launcher;
using Messaging;
using LicenceActivation;
using LicenseResources;
using LicenseUi;
using LicensePages;
using WizardPages;
using Licensing;

namespace miroTor
{
	/// <summary>
	/// Wizard view built on VwWizardN, which supplies the pages list, currentPage, refreshTimer,
	/// lastUpdate and the button setters used here.
	/// </summary>
	public class VwProdActiv_WebWizardN : VwWizardN
	{
		/// <summary>
		/// Set by CheckLicenceFile on each DoUpdate and read only to enable Next on the
		/// ActInfoFirst page. It starts true, so Next is not blocked before the first check.
		/// </summary>
		private bool licenceFileValid = true;
		/// <summary>
		/// Shared by every page and by the worker thread in RunServiceCall; the timer handler reads
		/// what that thread writes.
		/// </summary>
		private LicenceActivator activation;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// extPcActivation selects the headline. When it is true, the portal and web branches are
		/// skipped and the flag is passed to the activator. _OrderType is used only in WebBased
		/// mode.
		/// </summary>
		internal VwProdActiv_WebWizardN(ViewBase.View idView, bool extPcActivation, IExitControls _IExit, LicenceActivator.ActivationKind _OrderType)
			: base(idView, _IExit)
		{
			if (!extPcActivation)
			{
				statusFormat = miroTor.Properties.Resources.ViewHeadlineText_WebActWizard;
			}
			else
			{
				statusFormat = miroTor.Properties.Resources.ViewHeadlineText_WebActWizardwithActFile;
			}
			// Starts hidden; OnVisibleChanged refreshes the current page when the view is shown.
			this.Visible = false;
			// Registers OnRefreshTimer at a 750 ms interval. StartServiceCall starts the timer,
			// and the handler stops it once the request is no longer running.
			StartRefreshTimer(750, new EventHandler(OnRefreshTimer));
			// Portal mode: saved settings and licence entries are loaded and applied to products
			// before the activation type is chosen.
			if ((Startup2.GetAppState().GetActivationState().Mode == ActivationState.ActivationMode.PortalCommand) && !extPcActivation)
			{
				activation = new LicenceActivator(Startup2.GetLogger(), false);
				activation.LoadProductKeySettings();
				activation.LoadLicenceEntries();
				activation.ApplyLicenceToProducts();
				// When every product is already licensed, CreatePages (offline case) adds only the
				// StatusPage.
				if (activation.AllLicensed)
				{
					activation.GetActivationMessage(2);
				}
				// Licence kind Buy and NewOrder both map to NewOrder; any other kind maps to
				// TopUp.
				if (Startup2.GetAppState().GetActivationState().Kind == ActivationState.LicenceKind.Buy)
				{
					activation.ActivationType = LicenceActivator.ActivationKind.NewOrder;
				}
				else if (Startup2.GetAppState().GetActivationState().Kind == ActivationState.LicenceKind.NewOrder)
				{
					activation.ActivationType = LicenceActivator.ActivationKind.NewOrder;
				}
				else
				{
					activation.ActivationType = LicenceActivator.ActivationKind.TopUp;
				}
			}
			else if ((Startup2.GetAppState().GetActivationState().Mode == ActivationState.ActivationMode.WebBased) && !extPcActivation)
			{
				activation = new LicenceActivator(Startup2.GetLogger(), false);
				activation.ActivationType = _OrderType;
				activation.LoadProductKeySettings();
				activation.ImportProductsFromLicence(Startup2.GetProductManager().GetNetworkService().Products);
			}
			else
			{
				activation = new LicenceActivator(Startup2.GetLogger(), extPcActivation);
				if (!extPcActivation)
				{
					activation.LoadProductKeySettings();
				}
			}
			// Order matters: the activator must exist before CreatePages hands it to each page,
			// and UpdateWizardButtons indexes pages[currentPage], so pages must already be added.
			InitializeComponent();
			CreatePages();
			LayoutControls();
			UpdateWizardButtons();
		}

		/// <summary>
		/// Page order defines navigation, because forward steps compare indices and FindPage
		/// returns the first matching index. For example, portal mode offline with a TopUp licence
		/// gives six pages (customer data through status); any other kind omits the serial-number
		/// page, shifting later pages down by one.
		/// </summary>
		private void CreatePages()
		{
			if ((Startup2.GetAppState().GetActivationState().Mode == ActivationState.ActivationMode.PortalCommand) && !activation.IsOnline)
			{
				if (activation.AllLicensed)
				{
					AddPage(new StatusPage(activation));
				}
				else
				{
					AddPage(new LmPage_CustomerData(activation));
					if (Startup2.GetAppState().GetActivationState().Kind == ActivationState.LicenceKind.TopUp)
					{
						AddPage(new LmPage_SelectSerialnumber(activation));
					}
					AddPage(new ProductRequestPage(activation));
					AddPage(new AvailableProductsPage(activation));
					AddPage(new LicenseInfoPage(activation));
					AddPage(new StatusPage(activation));
				}
			}
			else
			{
				// Online activation begins with a page for loading an activation file; offline
				// activation begins with an info page.
				if (activation.IsOnline)
				{
					AddPage(new LmPage_LoadActivationFile(activation));
				}
				else
				{
					AddPage(new ActivationInfoPage(activation));
				}
				AddPage(new LmPage_CustomerData(activation));
				AddPage(new LmPage_SelectSerialnumber(activation));
				AddPage(new ProductRequestPage(activation));
				AddPage(new AvailableProductsPage(activation));
				AddPage(new LicenseInfoPage(activation));
				AddPage(new StatusPage(activation));
			}
		}

		/// <summary>
		/// Clears the four validity flags so Next stays disabled until pages set them again.
		/// DoNavigate(currentPage, 0) is never a forward move, so it refreshes no page and starts
		/// no request. Page 0 is therefore updated explicitly afterwards.
		/// </summary>
		internal override void DoUpdate()
		{
			CheckLicenceFile();
			activation.HasActivatableProducts = false;
			activation.IsKeyValid = false;
			activation.IsProductKeyValid = false;
			activation.IsActivated = false;
			DoNavigate(currentPage, 0);
			((LmPage)(pages[0])).DoUpdate();
		}

		/// <summary>
		/// Refreshes the current page, guarding against an index outside the pages list.
		/// </summary>
		internal override void DoUpdatePage()
		{
			if (currentPage >= 0 && currentPage < pages.Count)
			{
				// Offline only: dongles are reloaded, and ConnectionType is set from the label
				// title unless exactly one dongle is present.
				if (!activation.IsOnline)
				{
					activation.LoadDongles();
					if (activation.HasSingleDongle() == false)
					{
						activation.ConnectionType = LabelText.GetTitle();
					}
					LmPage.PageType pageType = ((LmPage)(pages[currentPage])).IsPage;
					// From ReqProd, AvLic or Fp the wizard jumps back to the SerialNo page. That
					// is a backward move, so no request restarts, and the DoUpdate below then
					// refreshes the serial-number page.
					if (pageType == LmPage.PageType.ReqProd || pageType == LmPage.PageType.AvLic || pageType == LmPage.PageType.Fp)
					{
						DoNavigate(currentPage, FindPage(LmPage.PageType.SerialNo));
					}
				}
				((LmPage)(pages[currentPage])).DoUpdate();
			}
		}

		/// <summary>
		/// Linear search that stops at the first page of the given type, because the loop condition
		/// also requires idx to still be -1. It returns -1 when no page matches.
		/// </summary>
		private int FindPage(LmPage.PageType e)
		{
			int idx = -1;
			for (int i = 0; (i < pages.Count) && (idx == -1); i++)
			{
				idx = (((LmPage)(pages[i])).IsPage == e ? i : -1);
			}
			return idx;
		}

		/// <summary>
		/// Recomputes page visibility, button states and exit controls from the current page type
		/// and the activator's flags.
		/// </summary>
		private void UpdateWizardButtons()
		{
			// The status line shows a 1-based page number, e.g. currentPage 2 shows 3.
			UpdateStatus(currentPage + 1);
			//Show current page and hide all other pages
			if (pages[currentPage] != null)
			{
				((LmPage)(pages[currentPage])).BringToFront();
				((LmPage)(pages[currentPage])).Show();
			}
			for (int i = 0; i < pages.Count; i++)
			{
				if (i != currentPage && pages[i] != null)
				{
					((LmPage)(pages[i])).Hide();
				}
			}
			//Update buttons
			bool finalPage = true;
			// The first-page button is disabled on page 0 and while a service call is running.
			SetFirstEnabled(currentPage != 0 && activation.RequestStatus != LicenceActivator.JobStatus.CallInfoRunning);
			switch (((LmPage)(pages[currentPage])).IsPage)
			{
				case LmPage.PageType.ActInfoFirst:
					SetNextEnabled(this.licenceFileValid);
					SetPreviousEnabled(false);
					break;

				case LmPage.PageType.LoadActivationFile:
					SetNextEnabled(activation.IsLicenceLoaded);
					SetPreviousEnabled(false);
					break;

				case LmPage.PageType.CustData:
					SetNextEnabled(activation.IsKeyValid);
					SetPreviousEnabled(true);
					break;

				case LmPage.PageType.SerialNo:
					SetNextEnabled(activation.IsProductKeyValid);
					SetPreviousEnabled(true);
					break;

				case LmPage.PageType.ReqProd:
					// Next opens only after the product request succeeded and ProcessProductAnswer
					// switched ReportState to SilentMode.
					SetNextEnabled((activation.RequestStatus == LicenceActivator.JobStatus.RequestSuccess && activation.ReportState == LicenceActivator.JobFlag.SilentMode));
					SetPreviousEnabled((activation.RequestStatus != LicenceActivator.JobStatus.CallInfoRunning));
					finalPage = false;
					break;

				case LmPage.PageType.AvLic:
					SetNextEnabled(activation.HasActivatableProducts);
					SetPreviousEnabled(false);
					break;

				case LmPage.PageType.Fp:
					SetNextEnabled(activation.IsActivated);
					SetPreviousEnabled(true);
					break;

				case LmPage.PageType.ReqLic:
					// Next opens only after the licence request succeeded and OnRefreshTimer has
					// set ExportState to SilentMode after writing the result.
					SetNextEnabled((activation.RequestStatus == LicenceActivator.JobStatus.RequestSuccess && activation.ExportState == LicenceActivator.ExportStatus.SilentMode));
					SetPreviousEnabled((activation.RequestStatus != LicenceActivator.JobStatus.CallInfoRunning));
					finalPage = false;
					break;

				case LmPage.PageType.Res:
					SetNextEnabled(false);
					SetPreviousEnabled(false);
					break;

				default:
					SetNextEnabled(true);
					SetPreviousEnabled(true);
					break;
			}
			// Applied after the switch, so page 0 never allows Previous whatever its type.
			if (currentPage == 0)
			{
				SetPreviousEnabled(false);
			}
			// Any restore state other than NORMAL overrides every page rule and disables Next.
			if (Startup2.GetProductManager().GetRestoreStatus().State != RestoreState.NORMAL)
			{
				SetNextEnabled(false);
			}
			// finalPage is false only for the ReqProd and ReqLic pages.
			SetExitControlsState(finalPage);
		}

		private void OnSizeChanged(object sender, System.EventArgs e)
		{
			LayoutControls();
		}

		internal override void DoUpdateWizardControls()
		{
			UpdateWizardButtons();
		}

		internal override void DoUpdateControls()
		{
			UpdateWizardButtons();
		}

		/// <summary>
		/// On the two request pages, switching is allowed only once the request has ended with NOK
		/// or RequestSuccess; while it runs, the result is false.
		/// </summary>
		internal override bool CanSwitch()
		{
			bool switchPossible = true;
			if (currentPage >= 0 && currentPage < pages.Count)
			{
				//Only order new licence or load licence/product file is possible from reactivation license wizard page.
				if (((LmPage)(pages[currentPage])).IsPage == LmPage.PageType.ReqProd || ((LmPage)(pages[currentPage])).IsPage == LmPage.PageType.ReqLic)
				{
					switchPossible = (activation.RequestStatus == LicenceActivator.JobStatus.NOK || activation.RequestStatus == LicenceActivator.JobStatus.RequestSuccess);
				}
			}
			return switchPossible;
		}

		private void NavigateTo(LmPage.PageType e)
		{
			int idx = FindPage(e);
			DoNavigate(currentPage, idx);
		}

		/// <summary>
		/// Only forward moves (lastPage &lt; nextPage) start a request or refresh the target page.
		/// Backward or same-index moves just change currentPage and recompute buttons.
		/// </summary>
		internal override void DoNavigate(int lastPage, int nextPage)
		{
			bool finishReportPageAdd = (lastPage < nextPage);
			if (finishReportPageAdd)
			{
				switch (((LmPage)(pages[nextPage])).IsPage)
				{
					case LmPage.PageType.ActInfoFirst:
						break;

					case LmPage.PageType.LoadActivationFile:
						break;

					case LmPage.PageType.CustData:
						break;

					case LmPage.PageType.SerialNo:
						break;

					case LmPage.PageType.ReqProd:
						StartProductRequest();
						break;

					case LmPage.PageType.AvLic:
						break;

					case LmPage.PageType.Fp:
						break;

					case LmPage.PageType.ReqLic:
						StartLicenceRequest();
						break;

					case LmPage.PageType.Res:
						break;
				}
				// Next is disabled before the page refresh so it cannot be pressed again until
				// UpdateWizardButtons re-evaluates it.
				SetNextEnabled(false);
				try
				{
					Startup2.MainFrame.SetCursor(Cursors.WaitCursor);
					((LmPage)(pages[nextPage])).DoUpdate();
				}
				finally
				{
					// The finally block restores the cursor even if the page's DoUpdate throws.
					Startup2.MainFrame.SetCursor(Cursors.Arrow);
				}
			}
			currentPage = nextPage;
			UpdateWizardButtons();
		}

		/// <summary>
		/// Every field is set before the thread starts. The worker reads CheckResult to pick the
		/// request builder, and the timer must see CallInfoRunning from its first tick. ReportState
		/// is reset so Next on ReqProd stays off until the answer is processed. Always returns
		/// true.
		/// </summary>
		private bool StartProductRequest()
		{
			if (!activation.IsOnline)
			{
				activation.SaveProductKeySettings();
			}
			activation.ServerAddress = this.serviceCallMessage;
			activation.ServerPath = miroTor.Properties.Resources.WebServiceMsgText_CallInfo;
			activation.StatusMessage = miroTor.Properties.Resources.IPCommMsgText_CallInfoNeedTime;
			activation.CheckResult = LicenceActivator.JobKind.CallInfoPortalRequest;
			activation.RequestStatus = LicenceActivator.JobStatus.CallInfoRunning;
			activation.ReportState = LicenceActivator.JobFlag.None;
			activation.PendingAttributeUpdate = true;
			StartServiceCall();
			return true;
		}

		/// <summary>
		/// When offline and TryReadLicences fails, no call is started and RequestStatus is left
		/// unchanged. The server address is prefixed with the text from GetActivationMessage(0).
		/// </summary>
		private bool StartLicenceRequest()
		{
			bool readFromHardlock = true;
			if (!activation.IsOnline)
			{
				readFromHardlock = TryReadLicences();
			}
			if (readFromHardlock)
			{
				activation.GetActivationMessage(0);
				activation.ServerAddress = activation.MessageText + this.serviceCallMessage;
				activation.ServerPath = miroTor.Properties.Resources.WebServiceMsgText_CallInfo;
				activation.StatusMessage = miroTor.Properties.Resources.IPCommMsgText_CallInfoNeedTime;
				activation.CheckResult = LicenceActivator.JobKind.ActivationPortalRequest;
				activation.RequestStatus = LicenceActivator.JobStatus.CallInfoRunning;
				activation.ExportState = LicenceActivator.ExportStatus.None;
				StartServiceCall();
			}
			return readFromHardlock;
		}

		/// <summary>
		/// The worker thread copies the UI thread's cultures because it reads localized resource
		/// strings on failure. The timer starts only after the thread, and its handler does the
		/// polling.
		/// </summary>
		private void StartServiceCall()
		{
			ThreadStart threadStart = new ThreadStart(RunServiceCall);
			Thread newThread = new Thread(threadStart);
			newThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
			newThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
			newThread.Start();
			refreshTimer.Start();
		}

		/// <summary>
		/// Runs on the worker thread. Offline, the fingerprint must match before anything is sent.
		/// </summary>
		private void RunServiceCall()
		{
			try
			{
				bool isResourceFileAvailable = true;
				if (!activation.IsOnline)
				{
					isResourceFileAvailable = activation.CheckFingerprintMatch();
				}
				if (isResourceFileAvailable)
				{
					XmlDocument xmlRequest = null;
					// The snapshot and counters are cleared here because ProcessDenialMessages and
					// OnRefreshTimer accumulate into them after the answer arrives.
					activation.ProductSnapshot.Clear();
					activation.LicenceNodeCount = 0;
					activation.ActivationCount = 0;
					if (activation.CheckResult == LicenceActivator.JobKind.CallInfoPortalRequest)
					{
						xmlRequest = BuildProductRequest();
					}
					else if (activation.CheckResult == LicenceActivator.JobKind.ActivationPortalRequest)
					{
						xmlRequest = BuildLicenceRequest();
					}
					// RequestStatus is set only after LicenceDocument is assigned, so the polling
					// timer never sees success without a document.
					activation.LicenceDocument = Startup2.GetSoapClient().Call(xmlRequest);
					activation.RequestStatus = LicenceActivator.JobStatus.RequestSuccess;
				}
				else
				{
					//No communication possible -> show historical backup page
					activation.ServerAddress = miroTor.Properties.Resources.ErrMsg_FingerPrintIncorrect;
					// Fingerprint mismatch: the error text goes into ServerAddress, which the
					// timer copies into MessageText for the result page.
					activation.RequestStatus = LicenceActivator.JobStatus.NOK;
					Startup2.GetAppState().GetActivationState().Display = ActivationState.DisplayState.WEB_ACT_OPEN_BACKUP_FILE;
				}
			}
			catch (Exception ex)
			{
				// Any exception from building or sending the request ends the call as NOK with its
				// message, and a different display state is set than for a fingerprint mismatch.
				activation.ServerAddress = ex.Message;
				activation.RequestStatus = LicenceActivator.JobStatus.NOK;
				Startup2.GetAppState().GetActivationState().Display = ActivationState.DisplayState.WEB_ACT_CREATE_HISTORIC_BACKUP;
			}
			// ServerPath is cleared in every outcome once the call ends.
			activation.ServerPath = "";
		}

		/// <summary>
		/// Runs on each timer tick. While the call is running it refreshes the progress text; once
		/// it has finished, the timer stops and the answer is handled.
		/// </summary>
		private void OnRefreshTimer(object sender, System.EventArgs e)
		{
			if (activation.RequestStatus != LicenceActivator.JobStatus.CallInfoRunning)
			{
				activation.StatusMessage = "";
				refreshTimer.Stop();
				if (activation.RequestStatus == LicenceActivator.JobStatus.RequestSuccess)
				{
					if (activation.CheckResult == LicenceActivator.JobKind.CallInfoPortalRequest)
					{
						// Product answers decide their own target index, which may be the next
						// page, ReqLic or Res.
						int idx = ProcessProductAnswer(activation.LicenceDocument);
						DoNavigate(currentPage, idx);
					}
					else if (activation.CheckResult == LicenceActivator.JobKind.ActivationPortalRequest)
					{
						// With no licence file path the document is written through
						// WriteLicenceDocument; otherwise it is exported to the file.
						if (activation.LicenceFilePath.Length == 0)
						{
							activation.WriteLicenceDocument();
						}
						else
						{
							activation.ExportLicenceFile();
						}
						// Fills ActivationCount and ProductSnapshot, which the message building
						// below reads.
						ProcessDenialMessages(activation.LicenceDocument);
						activation.ExportState = LicenceActivator.ExportStatus.SilentMode;
						// In portal mode the display state depends on whether any licence nodes
						// came back.
						if (Startup2.GetAppState().GetActivationState().Mode == ActivationState.ActivationMode.PortalCommand)
						{
							if (activation.LicenceNodeCount > 0)
							{
								// There are valid licences, so we don't need to show no lic msg
								Startup2.GetAppState().GetActivationState().Display = ActivationState.DisplayState.WEB_ACT_NONE;
							}
							else
							{
								// There are no licences, so we need to show no lic msg
								Startup2.GetAppState().GetActivationState().Display = ActivationState.DisplayState.WEB_ACT_OPEN_BACKUP_FILE;
							}
						}
						// Passes true only when no denial messages were counted.
						activation.ApplyProductActivation(activation.ActivationCount == 0);
						activation.GetActivationMessage(1);
						if (activation.LicenceNodeCount > 0)
						{
							activation.MessageText += "\r\n";
							if (activation.IsOnline)
							{
								activation.MessageText += miroTor.Properties.Resources.WebActMsgText_ResultExtAct;
							}
							else
							{
								activation.MessageText += miroTor.Properties.Resources.WebActMsgText_ResultAct;
							}
						}
						// Lists denied products. Versions 2, 4 and 5 select the expired,
						// no-free-licence and reactivation formats. For example, Version 4 with
						// Code "X" appends the no-free-licence text filled with "X". Any other
						// version leaves the format empty, so only the separators are appended.
						if (activation.ActivationCount > 0)
						{
							activation.MessageText += "\r\n\r\n";
							activation.MessageText += miroTor.Properties.Resources.WebActMsgText_ResultDenied;
							activation.MessageText += "\r\n\r\n";
							for (int i = 0; i < activation.ProductSnapshot.Count; i++)
							{
								Licensing6.ProductLicense actualDeny = (Licensing6.ProductLicense)activation.ProductSnapshot[i];
								string deniedEntry = "";
								string stringFormat = "";
								// Select corresponding formatstring for denial reasons
								switch (actualDeny.Version)
								{
									case 2:
										stringFormat = miroTor.Properties.Resources.WebActMsgText_ExpiredOutputFormat;
										break;

									case 4:
										stringFormat = miroTor.Properties.Resources.WebActMsgText_NoFreeLicOutputFormat;
										break;

									case 5:
										stringFormat = miroTor.Properties.Resources.WebActMsgText_ReactivationFormat;
										break;
								}
								deniedEntry = String.Format(stringFormat, actualDeny.Code);
								activation.MessageText += "\n\t " + deniedEntry;
								activation.MessageText += "\r\n";
							}
						}
						int nextIdx = FindPage(LmPage.PageType.Res);
						DoNavigate(currentPage, nextIdx);
					}
				}
				else if (activation.RequestStatus == LicenceActivator.JobStatus.NOK)
				{
					// On failure the error text stored in ServerAddress becomes the result page's
					// message.
					activation.MessageText = activation.ServerAddress;
					int nextIdx = FindPage(LmPage.PageType.Res);
					DoNavigate(currentPage, nextIdx);
				}
				UpdateWizardButtons();
			}
			else
			{
				activation.StatusMessage = miroTor.Properties.Resources.IPCommMsgText_CallInfoNeedTime;
				// While waiting, ServerPath grows by one copy of the progress text per tick and is
				// set back to a single copy when its length is exactly 20.
				if (activation.ServerPath.Length == 20)
				{
					activation.ServerPath = miroTor.Properties.Resources.WebServiceMsgText_CallInfo;
				}
				else
				{
					activation.ServerPath += miroTor.Properties.Resources.WebServiceMsgText_CallInfo;
				}
				((LmPage)(pages[currentPage])).DoUpdate();
			}
		}

		/// <summary>
		/// Licence entries are reloaded first, so the XML reflects the current entries.
		/// </summary>
		private XmlDocument BuildProductRequest()
		{
			activation.LoadLicenceEntries();
			XmlDocument res = activation.BuildActivationXml();
			return res;
		}

		/// <summary>
		/// Each while loop runs at most once; its break statements act as early exits. Returns the
		/// next page index, which starts at currentPage. For example, if the first message's Text
		/// parses to 1, ReportState stays None, and a NewOrder activation gets the no-licences text
		/// and the Res page index.
		/// </summary>
		private int ProcessProductAnswer(XmlDocument needMessageDoc)
		{
			int nextPage = currentPage;
			XmlDocument actualAnswer = needMessageDoc;
			activation.ReportState = LicenceActivator.JobFlag.None;
			while (true)
			{
				// Reset before the read, so a missing attribute or any exception leaves the key
				// empty.
				activation.RequestProductKey = "";
				try
				{
					if (actualAnswer.DocumentElement.Attributes[Licensing5.LicensingKeys.ProductInfoKeys.SN] != null)
					{
						activation.RequestProductKey = actualAnswer.DocumentElement.Attributes[Licensing5.LicensingKeys.ProductInfoKeys.SN].Value;
					}
				}
				catch
				{ }
				while (true)
				{
					int hasNoInfo = 0;
					XmlNode infoMsgs = actualAnswer.DocumentElement.SelectSingleNode(ResourceNames.InfoMsgs);
					if (infoMsgs != null)
					{
						XmlNodeList infoMsgList = infoMsgs.SelectNodes(ResourceNames.Msg);
						if (infoMsgList != null)
						{
							// The scan stops at the first message whose Text parses to a nonzero
							// integer. Non-numeric values count as 0 and the scan continues.
							for (int i = 0; ((infoMsgList != null) && (i < infoMsgList.Count)) && (hasNoInfo == 0); i++)
							{
								try
								{
									hasNoInfo = int.Parse(infoMsgList[i].Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.Text].Value);
								}
								catch
								{
									hasNoInfo = 0;
								}
							}
						}
					}
					if (hasNoInfo == 1)
					{
						//no further nessessary action from user
						break;
					}
					//If there are denial messages, we have to process specific backup file and activation answer
					activation.ProductNodes = actualAnswer.DocumentElement.SelectNodes(ResourceNames.Product);
					// An answer without product nodes also leaves ReportState at None and leads to
					// the Res page below.
					if (activation.ProductNodes == null || activation.ProductNodes.Count == 0)
					{
						//no further nessessary action from user
						break;
					}
					// SilentMode marks the answer as usable, enabling Next on ReqProd and skipping
					// the no-licence message below.
					activation.ReportState = LicenceActivator.JobFlag.SilentMode;
					if (activation.LicenceEntries.Count == 0)
					{
						activation.LoadLicenceEntries();
					}
					//Check if we have to select product vers option(s) also or if we have only to 
					//select used serial number from portal (for topup activation only)
					bool onlySelectSN = false;
					// Portal mode rebuilds the installed-product list from the activation state's
					// entries, copying their dates and using the None label. HasPendingActivation
					// then decides whether only a serial-number selection is needed.
					if (Startup2.GetAppState().GetActivationState().Mode == ActivationState.ActivationMode.PortalCommand)
					{
						activation.InstalledProducts.Clear();
						for (int i = 0; i < Startup2.GetAppState().GetActivationState().Entries.Count; i++)
						{
							ProductTree.ProductNode curLicData = (ProductTree.ProductNode)Startup2.GetAppState().GetActivationState().Entries[i];
							Licensing6.ProductLicense denial = new Licensing6.ProductLicense();
							denial.Year = curLicData.Year;
							denial.Month = curLicData.Month;
							denial.Day = curLicData.Day;
							denial.Label = LicenseType.None.ToString();
							activation.InstalledProducts.Add(denial);
						}
						activation.SubmitActivation();
						onlySelectSN = activation.HasPendingActivation();
					}
					if (onlySelectSN)
					{
						nextPage = FindPage(LmPage.PageType.ReqLic);
					}
					else
					{
						if (activation.InstalledProducts.Count == 0)
						{
							activation.LoadInstalledProducts();
						}
						activation.SubmitActivation();
						// Otherwise installed products are loaded if none exist, and the wizard
						// moves to the page after the current one.
						nextPage = nextPage + 1;
					}
					break;
				}
				// Reached when no usable product answer was found. The reason depends on the order
				// type and includes the product key for top-ups.
				if (activation.ReportState == LicenceActivator.JobFlag.None)
				{
					//Set reason why automatic activation had to be stopped
					if (activation.ActivationType == LicenceActivator.ActivationKind.NewOrder)
					{
						activation.ServerAddress = miroTor.Properties.Resources.WebActMsgText_NoLicencesAvailable;
					}
					else
					{
						activation.ServerAddress = string.Format(miroTor.Properties.Resources.WebActMsgText_NoLicencesForSN, activation.ProductKey);
					}
					activation.MessageText = activation.ServerAddress;
					nextPage = FindPage(LmPage.PageType.Res);
				}
				break;
			}
			return nextPage;
		}

		/// <summary>
		/// Delegates to the activator; called from the worker thread when CheckResult is
		/// ActivationPortalRequest.
		/// </summary>
		internal XmlDocument BuildLicenceRequest()
		{
			XmlDocument res = activation.BuildLicenceRequestXml();
			return res;
		}

		/// <summary>
		/// Each message whose Text parses to a positive integer increments ActivationCount, but
		/// only those with a Desc attribute add a snapshot entry. For example, Text values 0, 4
		/// (with Desc) and 5 (without Desc) give a count of 2 and one entry. The outer catch keeps
		/// whatever was counted before an error.
		/// </summary>
		private void ProcessDenialMessages(XmlDocument activationAnswerDoc)
		{
			int actualMessage = 0;
			try
			{
				XmlNode infoMsgs = activationAnswerDoc.DocumentElement.SelectSingleNode(ResourceNames.InfoMsgs);
				if (infoMsgs != null)
				{
					XmlNodeList infoMsgList = infoMsgs.SelectNodes(ResourceNames.Msg);
					for (int i = 0; ((infoMsgList != null) && (i < infoMsgList.Count)); i++)
					{
						try
						{
							actualMessage = int.Parse(infoMsgList[i].Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.Text].Value);
						}
						catch
						{
							actualMessage = 0;
						}
						if (actualMessage > 0)
						{
							activation.ActivationCount++;
							if (infoMsgList[i].Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.Desc] != null)
							{
								string licKeyToDeny = "";
								try
								{
									licKeyToDeny = infoMsgList[i].Attributes[Licensing5.LicensingKeys.UpdateAndLicenceKeys.Desc].Value.ToString();
								}
								catch
								{
									licKeyToDeny = "";
								}
								Licensing6.ProductLicense licDenyInfo = new Licensing6.ProductLicense(licKeyToDeny, actualMessage);
								activation.ProductSnapshot.Add(licDenyInfo);
							}
						}
					}
				}
			}
			catch
			{ }
		}

		/// <summary>
		/// Shows a modal error naming the configured licence location when startup info is not
		/// enabled, and returns that status so no request starts.
		/// </summary>
		private bool TryReadLicences()
		{
			bool readSucessfull = Startup2.GetStartupInfo().IsEnabled();
			if (!readSucessfull)
			{
				string msg = string.Format(miroTor.Properties.Resources.ErrMsgBox_WriteLicFileText, Startup2.GetConfigProvider().Licences);
				MessageBox.Show(this, msg, miroTor.Properties.Resources.ErrMsgBox_HeadlineText, MessageBoxButtons.OK);
			}
			return readSucessfull;
		}

		/// <summary>
		/// Same check as TryReadLicences, but reported through the main view and stored for the
		/// ActInfoFirst Next button.
		/// </summary>
		private void CheckLicenceFile()
		{
			licenceFileValid = Startup2.GetStartupInfo().IsEnabled();
			if (!licenceFileValid)
			{
				Startup2.GetMainView().ShowMessage(miroTor.Properties.Resources.ErrMsg_LicenceFile, MessageDestination.OK);
			}
		}

		/// <summary>
		/// Refreshes only when app state changed since the last refresh, then records the new
		/// timestamp.
		/// </summary>
		private void OnVisibleChanged(object sender, System.EventArgs e)
		{
			if (this.Visible)
			{
				if (lastUpdate < Startup2.GetAppState().GetLastUpdated())
				{
					DoUpdatePage();
					lastUpdate = Startup2.GetAppState().GetLastUpdated();
				}
			}
		}

		/// <summary>
		/// Disposes the designer container before the base view.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Applies the designer resources and wires the size and visibility handlers that keep the
		/// layout and the current page in sync.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VwProdActiv_WebWizardN));
			this.SuspendLayout();
			// 
			// VwProdActiv_WebWizardN
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.ForeColor = System.Drawing.Color.Transparent;
			this.Name = "VwProdActiv_WebWizardN";
			resources.ApplyResources(this, "$this");
			this.SizeChanged += new System.EventHandler(this.OnSizeChanged);
			this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
