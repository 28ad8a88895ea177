/*
 * Edits the network settings of a Windows service in a view: the listening port, whether all
 * addresses or only listed servers are accepted, the access mode and the statistics file options,
 * and then saves them and restarts or signals the service. Two ProfileConfig objects are kept side
 * by side: the Dsk one is loaded from the config provider, and the Wrk one, built from it, takes
 * every edit made in the controls. Each control handler writes its value into Wrk and then calls
 * UpdateControlStates and ValidateSettings, which compare Wrk against Dsk to decide whether the
 * save link is enabled. View_Load creates both profiles, fills the controls and only then hooks
 * most change handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security.Principal;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using miroTor.Properties;
using talveNia;
using BorderlessPanels;
using CenteredLabels;
using CheckBoxes;
using Fleet.Profiles;
using Grids;
using Labels;
using Launcher;
using LicenceStore;
using LicenseViews;
using ResourceStrings;
using ServiceStatus;
using StyledLinks;
using TextBoxes;
using AccessModes;

namespace miroTor
{
	/// <summary>
	/// A view that keeps edits in a working profile until the save link writes them, so leaving the
	/// view can be blocked through CanSwitch while unsaved changes exist.
	/// </summary>
	public class VwAdminNetworkServiceOptions : ViewBase
	{
		/// <summary>
		/// Working profile: every control handler writes into it, and it is replaced by a fresh one
		/// after each save and each time the view becomes visible.
		/// </summary>
		private ProfileConfig _WrkZALVERO_ClientAreaNetwork_LicenseServerService;

		/// <summary>
		/// Loaded profile used as the baseline in every comparison; it is reloaded only after a
		/// save.
		/// </summary>
		private ProfileConfig _DskZALVERO_ClientAreaNetwork_LicenseServerService;

		/// <summary>
		/// Set by ValidateSettings when any Wrk value differs from Dsk; CanSwitch reads it to
		/// decide whether to ask before leaving.
		/// </summary>
		private bool isDataChanged;

		/// <summary>
		/// Filled in View_Load from the current Windows principal; when false, ValidateSettings
		/// always reports an error and UpdateControlStates disables both panels.
		/// </summary>
		private bool isAdministrator;

		private IContainer components;

		private StyledTextBox txtPortNumber;

		private StyledLabel lblPortNumber;

		private CenteredLabel lblHead;

		private BorderlessPanel pnlRestrictServices;

		private UserControl_MessageText messageText;

		private StyledDataGridView grdService;

		private DataGridViewTextBoxColumn colName;

		private DataGridViewTextBoxColumn colPort;

		private DataGridViewTextBoxColumn colFiller;

		private StyledLabel lblServiceStartStop;

		private HyperlinkLabel lnkSaveAndRestart;

		private LmRadioButton optOnlyListedAddresses;

		private LmRadioButton optAllAddresses;

		private BorderlessPanel pnlStatistics;

		private StyledLabel lblStatisticCaption;

		private StyledLabel lblStatisticPeriod;

		private ComboBox cmbStatisticPeriod;

		private StyledTextBox txtStatisticFile;

		private TransparentCheckBox chkStatisticEnabled;

		private StyledLabel lblStatisticFilePreview;

		private StyledLabel lblStatisticFile;

		private Button btnBrowseStatisticFile;

		private CheckBox chkStatisticAutomatic;

		private ComboBox cmbAccessMode;

		private StyledLabel lblAccessMode;

		/// <summary>
		/// Builds the controls, sets the headline and start/stop text and leaves both profiles
		/// null; they are created in View_Load, so no method that reads them may run before Load.
		/// </summary>
		internal VwAdminNetworkServiceOptions()
			: base(View.AdminNetworkServiceOptions)
		{
			components = null;
			isDataChanged = false;
			isAdministrator = false;
			base.Visible = false;
			InitializeComponent();
			messageText.Visible = false;
			messageText.yq07Okewen(2);
			messageText.SetMessage("");
			// Clearing bit 0 with -2 makes the gradient angle even, for example 45 becomes 44 and
			// 90 stays 90.
			pnlRestrictServices.GradientAngle &= -2;
			lblServiceStartStop.Visible = true;
			lblServiceStartStop.Text = Resources.VwText_LicenseServerStartStop;
			lblHead.Text = Resources.VwHeadlineText_LicenseServer;
			LicenseGridHelper.SetGridDoubleBuffered(grdService, true);
			_WrkZALVERO_ClientAreaNetwork_LicenseServerService = null;
			_DskZALVERO_ClientAreaNetwork_LicenseServerService = null;
			ArrangeControls();
		}

		/// <summary>
		/// Lays out the view from the client size and the theme margin; for example a width of 600
		/// with a margin of 10 gives both panels a width of 580 at Left 10 and a message box 560
		/// wide at Left 20.
		/// </summary>
		private void ArrangeControls()
		{
			int margin = Startup2.GetAppState().GetThemeSettings().hpHhrywbBy;
			lblHead.Left = base.ClientSize.Width / 2 - lblHead.Size.Width / 2;
			lblHead.Top = margin;
			pnlRestrictServices.Left = margin;
			pnlRestrictServices.Top = Startup2.GetAppState().GetThemeSettings().GetTabHeight();
			pnlRestrictServices.Width = base.ClientSize.Width - 2 * margin;
			pnlStatistics.Left = margin;
			pnlStatistics.Width = base.ClientSize.Width - 2 * margin;
			messageText.Left = 2 * margin;
			messageText.Width = base.ClientSize.Width - 4 * margin;
			messageText.Top = base.ClientSize.Height - messageText.Height - margin;
			int spacing = 12;
			lnkSaveAndRestart.Left = pnlRestrictServices.Right - lnkSaveAndRestart.Width;
			lblServiceStartStop.Left = spacing;
			lblServiceStartStop.Width = lnkSaveAndRestart.Left - 2 * spacing;
			// With only listed addresses, the panel stretches down to just above the statistics
			// panel so the grid fills the space left below the radio button; otherwise the panel
			// shrinks to end 12 pixels below the radio button and the statistics panel follows 16
			// pixels lower.
			if (optOnlyListedAddresses.Checked)
			{
				lnkSaveAndRestart.Top = messageText.Top - 4 - lnkSaveAndRestart.Height;
				pnlStatistics.Top = lnkSaveAndRestart.Top - 8 - pnlStatistics.Height;
				pnlRestrictServices.Height = pnlStatistics.Top - 8 - pnlRestrictServices.Top;
				grdService.Top = optOnlyListedAddresses.Bottom + 8;
				grdService.Left = spacing;
				grdService.Width = pnlRestrictServices.Width - 2 * spacing;
				grdService.Height = pnlRestrictServices.Height - grdService.Top - 8;
			}
			else
			{
				pnlRestrictServices.Height = optOnlyListedAddresses.Bottom + 12;
				pnlStatistics.Top = pnlRestrictServices.Bottom + 16;
				lnkSaveAndRestart.Top = pnlRestrictServices.Bottom + 8;
			}
			// Whichever branch ran, the start/stop label and the save link are placed again here
			// from the bottom of the statistics panel.
			lblServiceStartStop.Top = pnlStatistics.Bottom;
			lnkSaveAndRestart.Top = pnlStatistics.Bottom + 4;
			// The browse button is kept two spacings inside the panel's right edge and the file
			// box stretches up to one spacing before it.
			btnBrowseStatisticFile.Left = pnlStatistics.Right - 2 * spacing - btnBrowseStatisticFile.Width;
			txtStatisticFile.Width = btnBrowseStatisticFile.Left - spacing - txtStatisticFile.Left;
		}

		/// <summary>
		/// Chooses visibility and enabled state from the Wrk profile name and the administrator
		/// flag, then calls ArrangeControls because the layout depends on which radio button is
		/// checked.
		/// </summary>
		private void UpdateControlStates()
		{
			// When the profile name equals string-table entry 21834 the server grid is hidden, and
			// for an administrator it is also disabled while the port box is made active.
			if (_WrkZALVERO_ClientAreaNetwork_LicenseServerService.ProfileName.Equals(StringTable.Cjvtf0fWIq(21834)))
			{
				grdService.Visible = false;
			}
			else
			{
				grdService.Visible = true;
			}
			if (isAdministrator)
			{
				if (_WrkZALVERO_ClientAreaNetwork_LicenseServerService.ProfileName.Equals(StringTable.Cjvtf0fWIq(21834)))
				{
					txtPortNumber.SetActiveState(true);
					grdService.Enabled = false;
				}
				else
				{
					txtPortNumber.SetActiveState(false);
					grdService.Enabled = true;
				}
				cmbAccessMode.Enabled = true;
			}
			else
			{
				// Without administrator rights both panels and the access mode box are disabled,
				// whatever the profile holds.
				pnlRestrictServices.Enabled = false;
				pnlStatistics.Enabled = false;
				grdService.Enabled = false;
				cmbAccessMode.Enabled = false;
			}
			ArrangeControls();
		}

		/// <summary>
		/// Binds the grid to the Wrk server list through a new BindingSource; it is called again
		/// whenever Wrk is replaced so the grid never edits a discarded profile, and edits and
		/// deletions reach ValidateSettings through ListChanged.
		/// </summary>
		private void BindServerList()
		{
			BindingSource dataSource = new BindingSource
			{
				DataSource = _WrkZALVERO_ClientAreaNetwork_LicenseServerService.Servers
			};
			dataSource.ListChanged += ListChangedEventHandler;
			grdService.DataSource = dataSource;
		}

		private void View_SizeChanged(object sender, EventArgs e)
		{
			ArrangeControls();
		}

		/// <summary>
		/// Each keystroke is written straight into the Wrk port, so validation sees the text
		/// exactly as typed.
		/// </summary>
		private void txtPortNumber_TextChanged(object sender, EventArgs e)
		{
			_WrkZALVERO_ClientAreaNetwork_LicenseServerService.Port = txtPortNumber.Text;
			ValidateSettings();
		}

		private void lnkSaveAndRestart_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			SaveAndRestart();
		}

		/// <summary>
		/// Save writes Wrk before RestartService runs, while Dsk still holds the values from its
		/// last Load, so the change checks inside RestartService compare old against new; only then
		/// is Dsk reloaded and Wrk rebuilt from it and rebound.
		/// </summary>
		private void SaveAndRestart()
		{
			_WrkZALVERO_ClientAreaNetwork_LicenseServerService.Save();
			RestartService();
			_DskZALVERO_ClientAreaNetwork_LicenseServerService.Load();
			_WrkZALVERO_ClientAreaNetwork_LicenseServerService = new ProfileConfig(Startup2.GetLogger(), _DskZALVERO_ClientAreaNetwork_LicenseServerService, Startup2.GetConfigProvider());
			BindServerList();
			UpdateControlStates();
			ValidateSettings();
		}

		/// <summary>
		/// Does nothing unless the cache store reports the service as installed; any exception from
		/// the service calls ends in the administrator-rights message, and the controller is closed
		/// in every case.
		/// </summary>
		private void RestartService()
		{
			ServiceController serviceController = null;
			try
			{
				if (Startup2.GetProductManager().GetCacheStore().State != ServiceStatusChecker.ServiceState.Installed)
				{
					return;
				}
				serviceController = new ServiceController(LicenceStorage.GetDownloadDirectory());
				if (serviceController != null && serviceController.ServiceName.Equals(LicenceStorage.GetDownloadDirectory()))
				{
					bool flag = ServerSettingsChanged();
					bool flag2 = StatisticsSettingsChanged();
					// A stopped or stopping service is polled up to 10 times, 100 ms apart,
					// logging event 2161 with the try number, and then started, so it comes up
					// with the saved settings.
					if (serviceController.Status == ServiceControllerStatus.Stopped || serviceController.Status == ServiceControllerStatus.StopPending)
					{
						bool flag3 = false;
						int num = 0;
						while (!flag3 && num < 10)
						{
							num++;
							serviceController.Refresh();
							flag3 = serviceController.Status != ServiceControllerStatus.StopPending && serviceController.Status == ServiceControllerStatus.Stopped;
							if (!flag3)
							{
								Startup2.LogEvent(2161, num.ToString());
								Thread.Sleep(100);
							}
						}
						serviceController.Start();
					}
					else if (flag)
					{
						if (serviceController.CanStop)
						{
							serviceController.Stop();
							Startup2.LogEvent(2160, "");
							bool flag4 = false;
							int num2 = 0;
							while (!flag4 && num2 < 10)
							{
								num2++;
								serviceController.Refresh();
								flag4 = serviceController.Status != ServiceControllerStatus.StopPending && serviceController.Status == ServiceControllerStatus.Stopped;
								if (!flag4)
								{
									Startup2.LogEvent(2161, num2.ToString());
									Thread.Sleep(100);
								}
							}
							serviceController.Start();
						}
						else
						{
							string text = string.Format(Resources.ErrMsg_LicServiceCannotStopped, LicenceStorage.GetDownloadDirectory());
							MessageBox.Show(this, text, Resources.ErrMsg_HeadText, MessageBoxButtons.OK);
						}
					}
					else if (flag2)
					{
						// When only statistics settings changed, custom command 144 is sent to the
						// running service instead of a restart.
						serviceController.ExecuteCommand(144);
					}
				}
			}
			catch
			{
				MessageBox.Show(Resources.ErrMsg_AdminRightsStartStop, Resources.ErrMsg_HeadText, MessageBoxButtons.OK);
			}
			finally
			{
				if (serviceController != null)
				{
					serviceController.Close();
				}
			}
		}

		/// <summary>
		/// Returns true at the first difference found, checking profile name, port, server count
		/// and then each server pair with wy3ePuikZV; for example equal names and ports but 2
		/// servers against 3 returns true before any pair is compared.
		/// </summary>
		internal bool ServerSettingsChanged()
		{
			bool flag = false;
			flag = !_DskZALVERO_ClientAreaNetwork_LicenseServerService.ProfileName.Equals(_WrkZALVERO_ClientAreaNetwork_LicenseServerService.ProfileName);
			if (flag)
			{
				return flag;
			}
			flag = !_DskZALVERO_ClientAreaNetwork_LicenseServerService.Port.Equals(_WrkZALVERO_ClientAreaNetwork_LicenseServerService.Port);
			if (flag)
			{
				return flag;
			}
			flag = _WrkZALVERO_ClientAreaNetwork_LicenseServerService.Servers.Count != _DskZALVERO_ClientAreaNetwork_LicenseServerService.Servers.Count;
			if (flag)
			{
				return flag;
			}
			for (int i = 0; i < _DskZALVERO_ClientAreaNetwork_LicenseServerService.Servers.Count && !flag; i++)
			{
				flag = !_DskZALVERO_ClientAreaNetwork_LicenseServerService.Servers[i].wy3ePuikZV(_WrkZALVERO_ClientAreaNetwork_LicenseServerService.Servers[i]);
			}
			return flag;
		}

		/// <summary>
		/// The non-short-circuit | evaluates all four Equals calls, and any single difference in
		/// Endpoint, FilePath, SourceMode or Notes makes the result true.
		/// </summary>
		internal bool StatisticsSettingsChanged()
		{
			return (false | !_DskZALVERO_ClientAreaNetwork_LicenseServerService.Endpoint.Equals(_WrkZALVERO_ClientAreaNetwork_LicenseServerService.Endpoint)) | !_DskZALVERO_ClientAreaNetwork_LicenseServerService.FilePath.Equals(_WrkZALVERO_ClientAreaNetwork_LicenseServerService.FilePath) | !_DskZALVERO_ClientAreaNetwork_LicenseServerService.SourceMode.Equals(_WrkZALVERO_ClientAreaNetwork_LicenseServerService.SourceMode) | !_DskZALVERO_ClientAreaNetwork_LicenseServerService.Notes.Equals(_WrkZALVERO_ClientAreaNetwork_LicenseServerService.Notes);
		}

		/// <summary>
		/// Returns true when nothing changed; with unsaved changes a dialog is shown, and pressing
		/// OK returns false, which keeps the view, while any other answer lets the switch go ahead.
		/// </summary>
		internal override bool CanSwitch()
		{
			bool result = true;
			if (isDataChanged)
			{
				if (lnkSaveAndRestart.Enabled)
				{
					// The message depends on whether the save link is enabled, that is, whether
					// the pending changes passed validation.
					SelectOkCancelDialog selectOkCancelDialog = new SelectOkCancelDialog(Resources.ErrMsg_DataNotSaved);
					result = selectOkCancelDialog.ShowDialog(this) != DialogResult.OK;
				}
				else
				{
					SelectOkCancelDialog selectOkCancelDialog2 = new SelectOkCancelDialog(Resources.ErrMsg_DataCannotSaved);
					result = selectOkCancelDialog2.ShowDialog(this) != DialogResult.OK;
				}
			}
			return result;
		}

		/// <summary>
		/// Recomputes isDataChanged and the message on every edit; the while (true) loop runs once
		/// and serves only as a block that break can leave at the first error, and flag marks that
		/// an error was found.
		/// </summary>
		private void ValidateSettings()
		{
			bool flag = false;
			while (true)
			{
				messageText.SetMessage("");
				isDataChanged = false;
				// The administrator check comes first, so without rights nothing else is checked
				// and the save link stays disabled.
				if (!isAdministrator)
				{
					flag = true;
					messageText.SetMessage(Resources.ErrMsg_AdminRights);
					break;
				}
				if (!_DskZALVERO_ClientAreaNetwork_LicenseServerService.ProfileName.Equals(_WrkZALVERO_ClientAreaNetwork_LicenseServerService.ProfileName))
				{
					isDataChanged = true;
				}
				if (!_DskZALVERO_ClientAreaNetwork_LicenseServerService.Port.Equals(_WrkZALVERO_ClientAreaNetwork_LicenseServerService.Port))
				{
					isDataChanged = true;
					if (!_WrkZALVERO_ClientAreaNetwork_LicenseServerService.IsPortValid())
					{
						flag = true;
						messageText.SetMessage(Resources.MsgText_MissServerPort);
					}
				}
				// A changed access mode marks the data as changed but needs no check of its own.
				if (_DskZALVERO_ClientAreaNetwork_LicenseServerService.ASeilyltAs != _WrkZALVERO_ClientAreaNetwork_LicenseServerService.ASeilyltAs)
				{
					isDataChanged = true;
				}
				if (flag)
				{
					break;
				}
				// Rows whose two fields are both null, such as a new empty grid row, are skipped
				// and not counted; num counts the remaining rows, and checking stops at the first
				// row with a bad address or port.
				int num = 0;
				for (int i = 0; i < _WrkZALVERO_ClientAreaNetwork_LicenseServerService.Servers.Count && !flag; i++)
				{
					if (_WrkZALVERO_ClientAreaNetwork_LicenseServerService.Servers[i].rNxeryZ6kh == null && _WrkZALVERO_ClientAreaNetwork_LicenseServerService.Servers[i].HcUeux8LLI == null)
					{
						continue;
					}
					if (!_WrkZALVERO_ClientAreaNetwork_LicenseServerService.IsValidIpv4(_WrkZALVERO_ClientAreaNetwork_LicenseServerService.Servers[i].rNxeryZ6kh))
					{
						flag = true;
						messageText.SetMessage(Resources.MsgText_MissServerIPAddress);
					}
					else if (!_WrkZALVERO_ClientAreaNetwork_LicenseServerService.OGPiJDmioG(_WrkZALVERO_ClientAreaNetwork_LicenseServerService.Servers[i].HcUeux8LLI))
					{
						flag = true;
						messageText.SetMessage(Resources.MsgText_MissServerPort);
					}
					num++;
				}
				if (flag)
				{
					break;
				}
				// No filled rows while only listed addresses are allowed is an error without a
				// message, so the save link is disabled and the message box stays hidden.
				if (num == 0 && _WrkZALVERO_ClientAreaNetwork_LicenseServerService.ProfileName.Equals(StringTable.Cjvtf0fWIq(21840)))
				{
					flag = true;
				}
				else if (num == _DskZALVERO_ClientAreaNetwork_LicenseServerService.Servers.Count)
				{
					for (int j = 0; j < _DskZALVERO_ClientAreaNetwork_LicenseServerService.Servers.Count && !isDataChanged; j++)
					{
						isDataChanged = !_DskZALVERO_ClientAreaNetwork_LicenseServerService.Servers[j].wy3ePuikZV(_WrkZALVERO_ClientAreaNetwork_LicenseServerService.Servers[j]);
					}
				}
				else
				{
					isDataChanged = true;
				}
				// When statistics are on, the file name must be set and its folder must exist;
				// GetDirectoryName throws on a malformed path, which is caught and reported as an
				// invalid path.
				if (_WrkZALVERO_ClientAreaNetwork_LicenseServerService.Endpoint.Equals(StringTable.Cjvtf0fWIq(21840)))
				{
					if (_WrkZALVERO_ClientAreaNetwork_LicenseServerService.FilePath.Length == 0)
					{
						flag = true;
						messageText.SetMessage(Resources.MsgText_MissStatisticFileName);
					}
					else
					{
						try
						{
							string directoryName = Path.GetDirectoryName(_WrkZALVERO_ClientAreaNetwork_LicenseServerService.FilePath);
							if (!Directory.Exists(directoryName))
							{
								flag = true;
								messageText.SetMessage(Resources.MsgText_InvalidPathName);
							}
						}
						catch
						{
							flag = true;
							messageText.SetMessage(Resources.MsgText_InvalidPathName);
						}
					}
				}
				isDataChanged |= StatisticsSettingsChanged();
				break;
			}
			// Without an error the link follows the change flag and the message is cleared; with
			// one the link is disabled and the box is shown only if a message was set.
			if (!flag)
			{
				lnkSaveAndRestart.Enabled = isDataChanged;
				messageText.Visible = false;
				messageText.SetMessage("");
			}
			else
			{
				lnkSaveAndRestart.Enabled = false;
				messageText.Visible = messageText.GetMessage() != null && messageText.GetMessage().Length > 0;
			}
		}

		/// <summary>
		/// Each time the view becomes visible, Wrk is rebuilt from the current Dsk, so edits that
		/// were not saved when the view was left are dropped.
		/// </summary>
		private void View_VisibleChanged(object sender, EventArgs e)
		{
			if (base.Visible)
			{
				_WrkZALVERO_ClientAreaNetwork_LicenseServerService = new ProfileConfig(Startup2.GetLogger(), _DskZALVERO_ClientAreaNetwork_LicenseServerService, Startup2.GetConfigProvider());
				LoadControlValues();
				BindServerList();
				UpdateControlStates();
				ValidateSettings();
			}
		}

		/// <summary>
		/// The event handlers are hooked only after the first LoadControlValues, so filling the
		/// controls here does not run the handlers; later reloads, such as the one in
		/// View_VisibleChanged, do run them.
		/// </summary>
		private void View_Load(object sender, EventArgs e)
		{
			WindowsIdentity current = WindowsIdentity.GetCurrent();
			WindowsPrincipal windowsPrincipal = new WindowsPrincipal(current);
			isAdministrator = windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
			_DskZALVERO_ClientAreaNetwork_LicenseServerService = new ProfileConfig(Startup2.GetLogger(), Startup2.GetConfigProvider());
			_DskZALVERO_ClientAreaNetwork_LicenseServerService.Load();
			_WrkZALVERO_ClientAreaNetwork_LicenseServerService = new ProfileConfig(Startup2.GetLogger(), _DskZALVERO_ClientAreaNetwork_LicenseServerService, Startup2.GetConfigProvider());
			LoadControlValues();
			BindServerList();
			UpdateControlStates();
			ValidateSettings();
			optOnlyListedAddresses.CheckedChanged += optOnlyListedAddresses_CheckedChanged;
			optAllAddresses.CheckedChanged += optAllAddresses_CheckedChanged;
			txtStatisticFile.TextChanged += txtStatisticFile_TextChanged;
			chkStatisticEnabled.CheckedChanged += chkStatisticEnabled_CheckedChanged;
			chkStatisticAutomatic.CheckedChanged += chkStatisticAutomatic_CheckedChanged;
			cmbStatisticPeriod.SelectedIndexChanged += cmbStatisticPeriod_SelectedIndexChanged;
			txtPortNumber.TextChanged += txtPortNumber_TextChanged;
			cmbAccessMode.SelectedIndexChanged += cmbAccessMode_SelectedIndexChanged;
		}

		/// <summary>
		/// Copies Wrk into the controls; an empty file path is first replaced in Wrk by the config
		/// provider's XEcrywnGfBr result plus a string-table entry, and an unknown SourceMode is
		/// reset to the value that matches index 0.
		/// </summary>
		private void LoadControlValues()
		{
			txtPortNumber.Text = _WrkZALVERO_ClientAreaNetwork_LicenseServerService.Port;
			optAllAddresses.Checked = _WrkZALVERO_ClientAreaNetwork_LicenseServerService.ProfileName.Equals(StringTable.Cjvtf0fWIq(21834));
			optOnlyListedAddresses.Checked = _WrkZALVERO_ClientAreaNetwork_LicenseServerService.ProfileName.Equals(StringTable.Cjvtf0fWIq(21840));
			chkStatisticEnabled.Checked = _WrkZALVERO_ClientAreaNetwork_LicenseServerService.Endpoint.Equals(StringTable.Cjvtf0fWIq(21840));
			chkStatisticAutomatic.Checked = _WrkZALVERO_ClientAreaNetwork_LicenseServerService.Notes.Equals(StringTable.Cjvtf0fWIq(21840));
			if (_WrkZALVERO_ClientAreaNetwork_LicenseServerService.FilePath.Length == 0)
			{
				_WrkZALVERO_ClientAreaNetwork_LicenseServerService.FilePath = Startup2.GetConfigProvider().XEcrywnGfBr() + StringTable.Cjvtf0fWIq(41834);
			}
			txtStatisticFile.Text = _WrkZALVERO_ClientAreaNetwork_LicenseServerService.FilePath;
			if (_WrkZALVERO_ClientAreaNetwork_LicenseServerService.SourceMode.Equals(StringTable.Cjvtf0fWIq(41878)))
			{
				cmbStatisticPeriod.SelectedIndex = 1;
			}
			else if (_WrkZALVERO_ClientAreaNetwork_LicenseServerService.SourceMode.Equals(StringTable.Cjvtf0fWIq(41892)))
			{
				cmbStatisticPeriod.SelectedIndex = 0;
			}
			else
			{
				_WrkZALVERO_ClientAreaNetwork_LicenseServerService.SourceMode = StringTable.Cjvtf0fWIq(41892);
				cmbStatisticPeriod.SelectedIndex = 0;
			}
			// Only AccessMode.Exclusive selects entry 29498; every other mode selects entry 29510,
			// and cmbAccessMode_SelectedIndexChanged maps the selection back the same way.
			if (_WrkZALVERO_ClientAreaNetwork_LicenseServerService.ASeilyltAs == AccessMode.Exclusive)
			{
				cmbAccessMode.SelectedItem = StringTable.Cjvtf0fWIq(29498);
			}
			else
			{
				cmbAccessMode.SelectedItem = StringTable.Cjvtf0fWIq(29510);
			}
			UpdateStatisticFilePreview();
		}

		/// <summary>
		/// Reads the other radio button's state rather than this one's, so the profile name follows
		/// whichever of the two is checked.
		/// </summary>
		private void optAllAddresses_CheckedChanged(object sender, EventArgs e)
		{
			_WrkZALVERO_ClientAreaNetwork_LicenseServerService.ProfileName = (optOnlyListedAddresses.Checked ? StringTable.Cjvtf0fWIq(21840) : StringTable.Cjvtf0fWIq(21834));
			UpdateControlStates();
			ValidateSettings();
		}

		private void optOnlyListedAddresses_CheckedChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Only edited and deleted rows trigger validation; adding a row does not, and an empty new
		/// row is skipped by ValidateSettings anyway.
		/// </summary>
		public void ListChangedEventHandler(object sender, ListChangedEventArgs e)
		{
			switch (e.ListChangedType)
			{
			case ListChangedType.ItemChanged:
				ValidateSettings();
				break;
			case ListChangedType.ItemDeleted:
				ValidateSettings();
				break;
			}
		}

		private void chkStatisticEnabled_CheckedChanged(object sender, EventArgs e)
		{
			_WrkZALVERO_ClientAreaNetwork_LicenseServerService.Endpoint = (chkStatisticEnabled.Checked ? StringTable.Cjvtf0fWIq(21840) : StringTable.Cjvtf0fWIq(21834));
			UpdateControlStates();
			ValidateSettings();
		}

		/// <summary>
		/// Index 0 maps to SourceMode entry 41892 and any other index to entry 41878, matching the
		/// mapping in LoadControlValues.
		/// </summary>
		private void cmbStatisticPeriod_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (cmbStatisticPeriod.SelectedIndex == 0)
			{
				_WrkZALVERO_ClientAreaNetwork_LicenseServerService.SourceMode = StringTable.Cjvtf0fWIq(41892);
			}
			else
			{
				_WrkZALVERO_ClientAreaNetwork_LicenseServerService.SourceMode = StringTable.Cjvtf0fWIq(41878);
			}
			UpdateStatisticFilePreview();
			UpdateControlStates();
			ValidateSettings();
		}

		private void cmbAccessMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (cmbAccessMode.SelectedItem.ToString() == StringTable.Cjvtf0fWIq(29498))
			{
				_WrkZALVERO_ClientAreaNetwork_LicenseServerService.ASeilyltAs = AccessMode.Exclusive;
			}
			else
			{
				_WrkZALVERO_ClientAreaNetwork_LicenseServerService.ASeilyltAs = AccessMode.Shared;
			}
			UpdateControlStates();
			ValidateSettings();
		}

		private void txtStatisticFile_TextChanged(object sender, EventArgs e)
		{
			_WrkZALVERO_ClientAreaNetwork_LicenseServerService.FilePath = txtStatisticFile.Text;
			UpdateStatisticFilePreview();
			ValidateSettings();
		}

		/// <summary>
		/// Builds the preview from folder, a separator entry, file name, period text and extension,
		/// starting from string-table defaults and replacing each part only when the path is not
		/// empty and the Path call does not throw; for a path such as C:\stats\report.csv with
		/// monthly mode the parts are C:\stats, report, the month text and .csv.
		/// </summary>
		private void UpdateStatisticFilePreview()
		{
			string text = StringTable.Cjvtf0fWIq(41902);
			string text2 = StringTable.Cjvtf0fWIq(41916);
			string text3 = StringTable.Cjvtf0fWIq(41932);
			string text4 = "";
			if (_WrkZALVERO_ClientAreaNetwork_LicenseServerService.FilePath.Length > 0)
			{
				try
				{
					text = Path.GetDirectoryName(_WrkZALVERO_ClientAreaNetwork_LicenseServerService.FilePath);
				}
				catch
				{
				}
			}
			if (_WrkZALVERO_ClientAreaNetwork_LicenseServerService.FilePath.Length > 0)
			{
				try
				{
					text2 = Path.GetFileNameWithoutExtension(_WrkZALVERO_ClientAreaNetwork_LicenseServerService.FilePath);
				}
				catch
				{
				}
			}
			if (_WrkZALVERO_ClientAreaNetwork_LicenseServerService.FilePath.Length > 0)
			{
				try
				{
					text3 = Path.GetExtension(_WrkZALVERO_ClientAreaNetwork_LicenseServerService.FilePath);
				}
				catch
				{
				}
			}
			if (_WrkZALVERO_ClientAreaNetwork_LicenseServerService.SourceMode.Equals(StringTable.Cjvtf0fWIq(41878)))
			{
				text4 = Resources.VwText_ServiceCfg_StatisticTime_Month;
			}
			else
			{
				text4 = Resources.VwText_ServiceCfg_StatisticTime_Day;
			}
			lblStatisticFilePreview.Text = text + StringTable.Cjvtf0fWIq(30848) + text2 + text4 + text3;
		}

		/// <summary>
		/// Existence checks are turned off so a file that does not exist yet can be chosen; the
		/// chosen name goes into the text box, whose TextChanged handler writes it into Wrk.
		/// </summary>
		private void btnBrowseStatisticFile_Click(object sender, EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Title = StringTable.Cjvtf0fWIq(41948);
			openFileDialog.AddExtension = true;
			openFileDialog.DefaultExt = StringTable.Cjvtf0fWIq(41990);
			openFileDialog.Multiselect = false;
			openFileDialog.CheckFileExists = false;
			openFileDialog.CheckPathExists = false;
			if (_WrkZALVERO_ClientAreaNetwork_LicenseServerService.FilePath.Length > 0)
			{
				try
				{
					openFileDialog.InitialDirectory = Path.GetDirectoryName(_WrkZALVERO_ClientAreaNetwork_LicenseServerService.FilePath);
				}
				catch
				{
				}
			}
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				txtStatisticFile.Text = openFileDialog.FileName;
			}
		}

		private void chkStatisticAutomatic_CheckedChanged(object sender, EventArgs e)
		{
			_WrkZALVERO_ClientAreaNetwork_LicenseServerService.Notes = (chkStatisticAutomatic.Checked ? StringTable.Cjvtf0fWIq(21840) : StringTable.Cjvtf0fWIq(21834));
			UpdateControlStates();
			ValidateSettings();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates and styles the controls, nests the port, access mode, radio buttons and grid in
		/// one panel and the statistics controls in the other, and hooks Load, SizeChanged,
		/// VisibleChanged, the link click and the browse click, while the value-change handlers are
		/// hooked later in View_Load; the two statistics period items are added in the order that
		/// indices 0 and 1 rely on.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(VwAdminNetworkServiceOptions));
			DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
			txtPortNumber = new StyledTextBox();
			lblPortNumber = new StyledLabel();
			lblHead = new CenteredLabel();
			pnlRestrictServices = new BorderlessPanel();
			cmbAccessMode = new ComboBox();
			lblAccessMode = new StyledLabel();
			optOnlyListedAddresses = new LmRadioButton();
			optAllAddresses = new LmRadioButton();
			grdService = new StyledDataGridView();
			colName = new DataGridViewTextBoxColumn();
			colPort = new DataGridViewTextBoxColumn();
			colFiller = new DataGridViewTextBoxColumn();
			lblServiceStartStop = new StyledLabel();
			messageText = new UserControl_MessageText();
			lnkSaveAndRestart = new HyperlinkLabel();
			pnlStatistics = new BorderlessPanel();
			chkStatisticAutomatic = new CheckBox();
			btnBrowseStatisticFile = new Button();
			lblStatisticFilePreview = new StyledLabel();
			lblStatisticFile = new StyledLabel();
			txtStatisticFile = new StyledTextBox();
			chkStatisticEnabled = new TransparentCheckBox();
			lblStatisticCaption = new StyledLabel();
			lblStatisticPeriod = new StyledLabel();
			cmbStatisticPeriod = new ComboBox();
			pnlRestrictServices.SuspendLayout();
			((ISupportInitialize)grdService).BeginInit();
			pnlStatistics.SuspendLayout();
			SuspendLayout();
			txtPortNumber.BackColor = Color.FromArgb(255, 255, 255);
			componentResourceManager.ApplyResources(txtPortNumber, StringTable.Cjvtf0fWIq(29822));
			txtPortNumber.Name = StringTable.Cjvtf0fWIq(29822);
			componentResourceManager.ApplyResources(lblPortNumber, StringTable.Cjvtf0fWIq(29854));
			lblPortNumber.BackColor = Color.Transparent;
			lblPortNumber.ForeColor = Color.Black;
			lblPortNumber.Name = StringTable.Cjvtf0fWIq(29854);
			componentResourceManager.ApplyResources(lblHead, StringTable.Cjvtf0fWIq(39240));
			lblHead.BackColor = Color.Transparent;
			lblHead.ForeColor = Color.FromArgb(0, 70, 135);
			lblHead.Name = StringTable.Cjvtf0fWIq(39240);
			pnlRestrictServices.BackColor = Color.FromArgb(240, 240, 240);
			pnlRestrictServices.Controls.Add(cmbAccessMode);
			pnlRestrictServices.Controls.Add(lblAccessMode);
			pnlRestrictServices.Controls.Add(optOnlyListedAddresses);
			pnlRestrictServices.Controls.Add(optAllAddresses);
			pnlRestrictServices.Controls.Add(grdService);
			pnlRestrictServices.Controls.Add(txtPortNumber);
			pnlRestrictServices.Controls.Add(lblPortNumber);
			componentResourceManager.ApplyResources(pnlRestrictServices, StringTable.Cjvtf0fWIq(42000));
			pnlRestrictServices.Name = StringTable.Cjvtf0fWIq(42000);
			cmbAccessMode.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbAccessMode.FormattingEnabled = true;
			cmbAccessMode.Items.AddRange(new object[2]
			{
				componentResourceManager.GetString(StringTable.Cjvtf0fWIq(29646)),
				componentResourceManager.GetString(StringTable.Cjvtf0fWIq(29696))
			});
			componentResourceManager.ApplyResources(cmbAccessMode, StringTable.Cjvtf0fWIq(29748));
			cmbAccessMode.Name = StringTable.Cjvtf0fWIq(29748);
			componentResourceManager.ApplyResources(lblAccessMode, StringTable.Cjvtf0fWIq(29786));
			lblAccessMode.BackColor = Color.Transparent;
			lblAccessMode.ForeColor = Color.Black;
			lblAccessMode.Name = StringTable.Cjvtf0fWIq(29786);
			componentResourceManager.ApplyResources(optOnlyListedAddresses, StringTable.Cjvtf0fWIq(42048));
			optOnlyListedAddresses.BackColor = Color.Transparent;
			optOnlyListedAddresses.Name = StringTable.Cjvtf0fWIq(42048);
			optOnlyListedAddresses.TabStop = true;
			optOnlyListedAddresses.UseVisualStyleBackColor = false;
			componentResourceManager.ApplyResources(optAllAddresses, StringTable.Cjvtf0fWIq(42090));
			optAllAddresses.BackColor = Color.Transparent;
			optAllAddresses.Name = StringTable.Cjvtf0fWIq(42090);
			optAllAddresses.TabStop = true;
			optAllAddresses.UseVisualStyleBackColor = false;
			grdService.AllowUserToResizeRows = false;
			grdService.BackgroundColor = Color.FromArgb(230, 232, 234);
			grdService.BorderStyle = BorderStyle.None;
			grdService.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle.BackColor = Color.FromArgb(63, 116, 165);
			dataGridViewCellStyle.Font = new Font(StringTable.Cjvtf0fWIq(24872), 9.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			dataGridViewCellStyle.ForeColor = Color.FromArgb(255, 255, 255);
			dataGridViewCellStyle.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle.SelectionForeColor = SystemColors.HighlightText;
			dataGridViewCellStyle.WrapMode = DataGridViewTriState.True;
			grdService.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle;
			grdService.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			grdService.Columns.AddRange(new DataGridViewColumn[3] { colName, colPort, colFiller });
			dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = SystemColors.Window;
			dataGridViewCellStyle2.Font = new Font(StringTable.Cjvtf0fWIq(24872), 9.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = SystemColors.ControlText;
			dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
			grdService.DefaultCellStyle = dataGridViewCellStyle2;
			grdService.EnableHeadersVisualStyles = false;
			grdService.GridColor = Color.Gray;
			componentResourceManager.ApplyResources(grdService, StringTable.Cjvtf0fWIq(42136));
			grdService.Name = StringTable.Cjvtf0fWIq(42136);
			grdService.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = Color.FromArgb(63, 116, 165);
			dataGridViewCellStyle3.Font = new Font(StringTable.Cjvtf0fWIq(24872), 9.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			dataGridViewCellStyle3.ForeColor = Color.FromArgb(255, 255, 255);
			dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
			dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
			grdService.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
			dataGridViewCellStyle4.BackColor = Color.FromArgb(226, 234, 241);
			dataGridViewCellStyle4.SelectionBackColor = Color.FromArgb(226, 234, 241);
			grdService.RowsDefaultCellStyle = dataGridViewCellStyle4;
			grdService.RowTemplate.DefaultCellStyle.Font = new Font(StringTable.Cjvtf0fWIq(24872), 9.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			colName.DataPropertyName = StringTable.Cjvtf0fWIq(42170);
			dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle5.BackColor = Color.FromArgb(255, 234, 170);
			dataGridViewCellStyle5.ForeColor = Color.Black;
			dataGridViewCellStyle5.NullValue = StringTable.Cjvtf0fWIq(42178);
			dataGridViewCellStyle5.Padding = new Padding(10, 0, 0, 0);
			colName.DefaultCellStyle = dataGridViewCellStyle5;
			colName.FillWeight = 152.2843f;
			componentResourceManager.ApplyResources(colName, StringTable.Cjvtf0fWIq(42190));
			colName.Name = StringTable.Cjvtf0fWIq(42190);
			colPort.DataPropertyName = StringTable.Cjvtf0fWIq(42198);
			dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle6.BackColor = Color.FromArgb(255, 234, 170);
			dataGridViewCellStyle6.NullValue = StringTable.Cjvtf0fWIq(42210);
			dataGridViewCellStyle6.Padding = new Padding(10, 0, 0, 0);
			colPort.DefaultCellStyle = dataGridViewCellStyle6;
			colPort.FillWeight = 47.71573f;
			componentResourceManager.ApplyResources(colPort, StringTable.Cjvtf0fWIq(32294));
			colPort.Name = StringTable.Cjvtf0fWIq(32294);
			colFiller.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dataGridViewCellStyle7.BackColor = Color.FromArgb(49, 99, 159);
			colFiller.DefaultCellStyle = dataGridViewCellStyle7;
			componentResourceManager.ApplyResources(colFiller, StringTable.Cjvtf0fWIq(42222));
			colFiller.Name = StringTable.Cjvtf0fWIq(42222);
			lblServiceStartStop.AutoEllipsis = true;
			lblServiceStartStop.BackColor = Color.Transparent;
			componentResourceManager.ApplyResources(lblServiceStartStop, StringTable.Cjvtf0fWIq(42230));
			lblServiceStartStop.ForeColor = Color.Black;
			lblServiceStartStop.Name = StringTable.Cjvtf0fWIq(42230);
			messageText.BackColor = Color.FromArgb(255, 234, 170);
			messageText.BorderStyle = BorderStyle.FixedSingle;
			componentResourceManager.ApplyResources(messageText, StringTable.Cjvtf0fWIq(29352));
			messageText.Name = StringTable.Cjvtf0fWIq(29352);
			lnkSaveAndRestart.ActiveLinkColor = Color.FromArgb(0, 106, 202);
			componentResourceManager.ApplyResources(lnkSaveAndRestart, StringTable.Cjvtf0fWIq(29588));
			lnkSaveAndRestart.BackColor = Color.Transparent;
			lnkSaveAndRestart.DisabledLinkColor = Color.FromArgb(160, 160, 160);
			lnkSaveAndRestart.LinkBehavior = LinkBehavior.HoverUnderline;
			lnkSaveAndRestart.LinkColor = Color.FromArgb(0, 106, 202);
			lnkSaveAndRestart.Name = StringTable.Cjvtf0fWIq(29588);
			lnkSaveAndRestart.TabStop = true;
			lnkSaveAndRestart.LinkClicked += lnkSaveAndRestart_LinkClicked;
			pnlStatistics.BackColor = Color.FromArgb(240, 240, 240);
			pnlStatistics.Controls.Add(chkStatisticAutomatic);
			pnlStatistics.Controls.Add(btnBrowseStatisticFile);
			pnlStatistics.Controls.Add(lblStatisticFilePreview);
			pnlStatistics.Controls.Add(lblStatisticFile);
			pnlStatistics.Controls.Add(txtStatisticFile);
			pnlStatistics.Controls.Add(chkStatisticEnabled);
			pnlStatistics.Controls.Add(lblStatisticCaption);
			pnlStatistics.Controls.Add(lblStatisticPeriod);
			pnlStatistics.Controls.Add(cmbStatisticPeriod);
			componentResourceManager.ApplyResources(pnlStatistics, StringTable.Cjvtf0fWIq(42250));
			pnlStatistics.Name = StringTable.Cjvtf0fWIq(42250);
			componentResourceManager.ApplyResources(chkStatisticAutomatic, StringTable.Cjvtf0fWIq(42292));
			chkStatisticAutomatic.Name = StringTable.Cjvtf0fWIq(42292);
			chkStatisticAutomatic.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(btnBrowseStatisticFile, StringTable.Cjvtf0fWIq(42332));
			btnBrowseStatisticFile.Name = StringTable.Cjvtf0fWIq(42332);
			btnBrowseStatisticFile.UseVisualStyleBackColor = true;
			btnBrowseStatisticFile.Click += btnBrowseStatisticFile_Click;
			componentResourceManager.ApplyResources(lblStatisticFilePreview, StringTable.Cjvtf0fWIq(42376));
			lblStatisticFilePreview.BackColor = Color.Transparent;
			lblStatisticFilePreview.ForeColor = Color.Black;
			lblStatisticFilePreview.Name = StringTable.Cjvtf0fWIq(42376);
			componentResourceManager.ApplyResources(lblStatisticFile, StringTable.Cjvtf0fWIq(42416));
			lblStatisticFile.BackColor = Color.Transparent;
			lblStatisticFile.ForeColor = Color.Black;
			lblStatisticFile.Name = StringTable.Cjvtf0fWIq(42416);
			txtStatisticFile.BackColor = Color.FromArgb(255, 255, 255);
			componentResourceManager.ApplyResources(txtStatisticFile, StringTable.Cjvtf0fWIq(42436));
			txtStatisticFile.Name = StringTable.Cjvtf0fWIq(42436);
			componentResourceManager.ApplyResources(chkStatisticEnabled, StringTable.Cjvtf0fWIq(42468));
			chkStatisticEnabled.BackColor = Color.Transparent;
			chkStatisticEnabled.Name = StringTable.Cjvtf0fWIq(42468);
			chkStatisticEnabled.UseVisualStyleBackColor = false;
			componentResourceManager.ApplyResources(lblStatisticCaption, StringTable.Cjvtf0fWIq(30286));
			lblStatisticCaption.BackColor = Color.Transparent;
			lblStatisticCaption.ForeColor = Color.Black;
			lblStatisticCaption.Name = StringTable.Cjvtf0fWIq(30286);
			componentResourceManager.ApplyResources(lblStatisticPeriod, StringTable.Cjvtf0fWIq(30306));
			lblStatisticPeriod.BackColor = Color.Transparent;
			lblStatisticPeriod.ForeColor = Color.Black;
			lblStatisticPeriod.Name = StringTable.Cjvtf0fWIq(30306);
			cmbStatisticPeriod.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbStatisticPeriod.FormattingEnabled = true;
			cmbStatisticPeriod.Items.AddRange(new object[2]
			{
				componentResourceManager.GetString(StringTable.Cjvtf0fWIq(42508)),
				componentResourceManager.GetString(StringTable.Cjvtf0fWIq(42574))
			});
			componentResourceManager.ApplyResources(cmbStatisticPeriod, StringTable.Cjvtf0fWIq(42642));
			cmbStatisticPeriod.Name = StringTable.Cjvtf0fWIq(42642);
			componentResourceManager.ApplyResources(this, StringTable.Cjvtf0fWIq(24858));
			BackColor = Color.Transparent;
			Controls.Add(lblServiceStartStop);
			Controls.Add(pnlStatistics);
			Controls.Add(lnkSaveAndRestart);
			Controls.Add(messageText);
			Controls.Add(pnlRestrictServices);
			Controls.Add(lblHead);
			Name = StringTable.Cjvtf0fWIq(42696);
			Load += View_Load;
			SizeChanged += View_SizeChanged;
			VisibleChanged += View_VisibleChanged;
			pnlRestrictServices.ResumeLayout(false);
			pnlRestrictServices.PerformLayout();
			((ISupportInitialize)grdService).EndInit();
			pnlStatistics.ResumeLayout(false);
			pnlStatistics.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
