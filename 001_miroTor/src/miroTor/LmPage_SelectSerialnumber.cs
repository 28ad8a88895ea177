/*
 * Runs a wizard page where the user picks automatic or manual licence activation and a licence
 * type, and types a three-part serial number; every choice is stored in a shared LicenceActivator.
 * A control event writes to mLicOrder. ToggleUiBySettings then redraws the controls from
 * mLicOrder, and UpdateLicOrder reassembles and validates the product key before asking the parent
 * view to refresh its wizard buttons. The key is split across the three boxes for display and
 * joined with a string-table separator when edited. mInit must stay set until the constructor has
 * filled the controls.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Activation;
using BorderlessPanels;
using CheckBoxes;
using Labels;
using Labels2;
using Launcher;
using LicenceActivation;
using ResourceStrings;
using TextBoxes;
namespace miroTor
{
	public class LmPage_SelectSerialnumber : LmPage
	{
		/// <summary>
		/// The activation request this page reads and writes; the caller passes it in and Dispose
		/// leaves it alone.
		/// </summary>
		private LicenceActivator mLicOrder;
		/// <summary>
		/// True only while the constructor fills the controls, so the TextChanged handlers raised
		/// by that filling do not rebuild ProductKey from boxes that still hold partial text.
		/// </summary>
		private bool mInit;
		/// <summary>
		/// Text a serial box held when it gained focus, restored on Escape; one field serves all
		/// three boxes because only one box has focus at a time.
		/// </summary>
		private string mStoredText;
		private IContainer components = null;
		private StyledTextBox mTbSerialNoPart3;
		private StyledLabel mLbSerialNoDash2;
		private StyledTextBox mTbSerialNoPart1;
		private StyledTextBox mTbSerialNoPart2;
		private StyledLabel mLbSerialNoDash1;
		private StyledLabel mLbTitle;
		private BorderlessPanel mPnlSerialNo;
		private StyledLabel mLbDocInfo;
		private TransparentCheckBox mUiRbtnIPv6LinkLocal;
		private StyledTextBox mTbIpv6LinkLocalPart1;
		private RadioButton mRbAutomatic;
		private RadioButton mRbManually;
		private RadioButton mRbConcurrentLicenseChoice;
		private RadioButton mRbSingleUserLicenseChoice;
		private GroupBox mGbLicenseType;

		internal LmPage_SelectSerialnumber(LicenceActivator refLicOrder)
		{
			mLicOrder = refLicOrder;
			mInit = true;

			InitializeComponent();

			CornerRadius = 20;
			mPnlSerialNo.GradientAngle = 0;
			mLbTitle.LabelForeColor = Startup2.GetAppState().GetWorkingParameters().GetHeaderColor();
			mLbTitle.LabelFont = Startup2.GetAppState().GetWorkingParameters().GetBodyFont();
			mLbTitle.ApplyStyle();
			mLbDocInfo.ForeColor = Startup2.GetAppState().GetWorkingParameters().GetTextColor();
			mLbDocInfo.Font = Startup2.GetAppState().GetWorkingParameters().GetBodyFont();
			mLbDocInfo.Text = Properties.Resources.VwText_DocSecLic;

			// This runs with mInit still true, so copying ProductKey into the three boxes does not
			// write a half-assembled key back.
			ToggleUiBySettings();

			mInit = false;

			// In Server mode the manual option stays only for Network licences or a reactivation,
			// and the IPv6 controls are always hidden.
			if (Startup2.GetAppState().GetActivationState().Mode == ActivationState.ActivationMode.Server)
			{
				if (Startup2.GetAppState().GetActivationState().Kind != ActivationState.LicenceKind.Network)
				{
					if (mLicOrder.Mode != LicenceActivator.ActivationMode.Reactivation)
					{
						mRbManually.Hide();
					}
				}
				mUiRbtnIPv6LinkLocal.Visible = false;
				mTbIpv6LinkLocalPart1.Visible = false;
			}
		}

		public override LmPage.PageType IsPage
		{
			get
			{
				return LmPage.PageType.SerialNo;
			}
		}

		/// <summary>
		/// Lays the serial boxes out in one row, starting 20 pixels right of mRbAutomatic with
		/// 3-pixel gaps; e.g. start 120, box width 60 and dash width 10 give box1 at 120, dash1 at
		/// 183, box2 at 196, dash2 at 259 and box3 at 272.
		/// </summary>
		private void ResizeGui()
		{
			int iUiSpace = Startup2.GetAppState().GetWorkingParameters().UiSpace;

			mLbTitle.Top = iUiSpace;
			mLbTitle.Left = iUiSpace;
			mPnlSerialNo.Left = iUiSpace;
			mPnlSerialNo.Top = mLbTitle.Bottom;
			mPnlSerialNo.Width = this.ClientSize.Width - 2 * iUiSpace;

			int iLeftOffset = mRbAutomatic.Right;  
			iLeftOffset += 20;  

			int iEditLeftPos = 0;
			mTbSerialNoPart1.Left = iLeftOffset;
			iEditLeftPos = mTbSerialNoPart1.Left + mTbSerialNoPart1.Width + 3;
			mLbSerialNoDash1.Left = iEditLeftPos;
			iEditLeftPos = mLbSerialNoDash1.Left + mLbSerialNoDash1.Width + 3;
			mTbSerialNoPart2.Left = iEditLeftPos;
			iEditLeftPos = mTbSerialNoPart2.Left + mTbSerialNoPart2.Width + 3;
			mLbSerialNoDash2.Left = iEditLeftPos;
			iEditLeftPos = mLbSerialNoDash2.Left + mLbSerialNoDash2.Width + 3;
			mTbSerialNoPart3.Left = iEditLeftPos;

			mLbDocInfo.Left = 2 * iUiSpace;
			mLbDocInfo.Top = mPnlSerialNo.Bottom + iUiSpace;
			mLbDocInfo.Width = this.ClientSize.Width - 4 * iUiSpace;
			// The info label takes all height left below the panel, minus one margin.
			mLbDocInfo.Height = this.ClientSize.Height - mLbDocInfo.Top - iUiSpace; 

			mTbIpv6LinkLocalPart1.Left = mTbSerialNoPart1.Left;
		}

		private void Page_SizeChanged(object sender, EventArgs e)
		{
			ResizeGui();
		}

		/// <summary>
		/// Rebuilds ProductKey as part1, separator, part2, separator, part3 only outside
		/// initialization and only for automatic activation; in manual mode the key is left as it
		/// is, but validation and the wizard refresh run in every case.
		/// </summary>
		private void UpdateLicOrder()
		{
			if (!mInit)
			{
				if (mLicOrder.ActivationType == LicenceActivator.ActivationKind.Automatic)
				{
					mLicOrder.ProductKey = mTbSerialNoPart1.Text + StringTable.GetString(28238) + mTbSerialNoPart2.Text + StringTable.GetString(28238) + mTbSerialNoPart3.Text;
				}
			}

			mLicOrder.ValidateProductKey();

			// The parent is cast to ViewBase, so a parent of any other type makes this cast throw.
			if (this.Parent != null)
			{
				((ViewBase)this.Parent).DoUpdateWizardControls();
			}
		}

		internal override void DoUpdate()
		{
			ToggleUiBySettings();
		}

		/// <summary>
		/// Copies the state of mLicOrder onto the controls and never writes to mLicOrder, so it can
		/// be called after any change; neither licence button ends up checked when ProductCode
		/// matches neither string-table code.
		/// </summary>
		private void ToggleUiBySettings()
		{
			// License Type UI
			// ---------------
			mRbSingleUserLicenseChoice.Checked = mLicOrder.ProductCode.Equals(StringTable.GetString(21834));
			mRbConcurrentLicenseChoice.Checked = mLicOrder.ProductCode.Equals(StringTable.GetString(21840));

			mUiRbtnIPv6LinkLocal.Checked = mLicOrder.ConnectionType.Equals(LabelText.GetFooter());

			// Serial No. edit boxes are active only if 'automatic' is chosen.
			mTbSerialNoPart1.SetActiveState(mRbAutomatic.Checked);
			mTbSerialNoPart2.SetActiveState(mRbAutomatic.Checked);
			mTbSerialNoPart3.SetActiveState(mRbAutomatic.Checked);

			// Radio Buttons UI
			// ----------------
			mRbSingleUserLicenseChoice.Enabled = (mLicOrder.ActivationType == LicenceActivator.ActivationKind.Automatic) 
				&& (mLicOrder.ConnectionType == LabelText.GetTitle());

			// Like the single-user button, this is enabled only for automatic activation combined
			// with the LabelText.GetTitle() connection value.
			mRbConcurrentLicenseChoice.Enabled = (mLicOrder.ActivationType == LicenceActivator.ActivationKind.Automatic) 
				&& (mLicOrder.ConnectionType == LabelText.GetTitle());

			if (Startup2.GetAppState().GetActivationState().Mode == ActivationState.ActivationMode.Server)
			{
				mUiRbtnIPv6LinkLocal.Visible = false;
				mTbIpv6LinkLocalPart1.Visible = false;
			}
			else
			{
				// Offline, the IPv6 controls show only for a single dongle; they are disabled and
				// cleared only when the first dongle has an empty address and manual activation is
				// checked.
				if (! mLicOrder.IsOnline)
				{
					mUiRbtnIPv6LinkLocal.Visible = mLicOrder.HasSingleDongle();
					mTbIpv6LinkLocalPart1.Visible = mLicOrder.HasSingleDongle();
					if (mLicOrder.Dongles.Count > 0 && mLicOrder.Dongles[0].Address.Length == 0)
					{
						if (mRbManually.Checked)
						{
							mUiRbtnIPv6LinkLocal.Enabled = false;  
							mTbIpv6LinkLocalPart1.SetActiveState(false);  
							mTbIpv6LinkLocalPart1.Text = "";
						}
						else
						{
							mUiRbtnIPv6LinkLocal.Enabled = true;   
							mTbIpv6LinkLocalPart1.SetActiveState(true);   
						}
					}
					else
					{
						mUiRbtnIPv6LinkLocal.Enabled = true;   
						mTbIpv6LinkLocalPart1.SetActiveState(true);   
					}
				}
				else
				{
					// Online, they stay visible for a single dongle but cannot be edited.
					mUiRbtnIPv6LinkLocal.Enabled = false;   
					mTbIpv6LinkLocalPart1.SetActiveState(false);   
					mUiRbtnIPv6LinkLocal.Visible = mLicOrder.HasSingleDongle();   
					mTbIpv6LinkLocalPart1.Visible = mLicOrder.HasSingleDongle();   
				}
			}

			// Manual activation empties the boxes. Otherwise ProductKey is split at the separator
			// S into at most three parts, so extra separators stay inside part 3; "ABCDE S FGHIJ"
			// fills boxes 1 and 2 and clears box 3.
			if (mLicOrder.ActivationType == LicenceActivator.ActivationKind.Manual)
			{
				mTbSerialNoPart1.Text = mTbSerialNoPart2.Text = mTbSerialNoPart3.Text = "";
			}
			else
			{
				string[] sa_Substrings = new string[] { StringTable.GetString(28238), StringTable.GetString(28238), StringTable.GetString(28238) };
				string[] sa_SerialNoPart = mLicOrder.ProductKey.Split(sa_Substrings,3,System.StringSplitOptions.None);
				mTbSerialNoPart1.Text = (sa_SerialNoPart.Length > 0) ? sa_SerialNoPart[0] : "";
				mTbSerialNoPart2.Text = (sa_SerialNoPart.Length > 1) ? sa_SerialNoPart[1] : "";
				mTbSerialNoPart3.Text = (sa_SerialNoPart.Length > 2) ? sa_SerialNoPart[2] : "";
			}

			// The info label shows only while the licence choice is enabled and ProductCode equals
			// the code that checks mRbConcurrentLicenseChoice.
			if (mRbConcurrentLicenseChoice.Enabled)
			{
				mLbDocInfo.Visible = mLicOrder.ProductCode.Equals(StringTable.GetString(21840));
			}
			else
			{
				mLbDocInfo.Visible = false;
			}
		}

		/// <summary>
		/// Moves focus to part 2 once part 1 reaches five characters, unless a pasted key was
		/// spread over the later boxes.
		/// </summary>
		private void mTbSerialNo_Part1_TextChanged(object sender, EventArgs e)
		{
			if (SerialNo_Part_Changed(mTbSerialNoPart1))
			{
				mTbSerialNoPart2.Focus();
			}

			UpdateLicOrder();
		}

		private void mTbSerialNo_Part2_TextChanged(object sender, EventArgs e)
		{
			if (SerialNo_Part_Changed(mTbSerialNoPart2))
			{
				mTbSerialNoPart3.Focus();
			}

			UpdateLicOrder();
		}

		private void mTbSerialNo_Part3_TextChanged(object sender, EventArgs e)
		{
			if (SerialNo_Part_Changed(mTbSerialNoPart3))
			{
			}

			// Part 3 has no box after it, so a full part is only truncated.
			UpdateLicOrder();
		}

		/// <summary>
		/// Returns false for text shorter than five characters. Otherwise it trims the box to five
		/// and returns true so the caller advances focus. For part 1 the untrimmed text is also
		/// split at the separator: pasting "ABCDE S FGHIJ S KLMNO" leaves ABCDE, FGHIJ and KLMNO in
		/// the three boxes and returns false.
		/// </summary>
		private bool SerialNo_Part_Changed(TextBox rTextBox)
		{
			if (rTextBox.Text.Length >= 5)
			{
				string sFullText = rTextBox.Text;

				// When the text was longer than five characters, this assignment raises the box's
				// TextChanged again from inside the handler.
				rTextBox.Text = rTextBox.Text.Substring(0,5);

				if (rTextBox == mTbSerialNoPart1)
				{
					string[] sStrings = (new string[] { StringTable.GetString(28238) });

					// No count limit here; segments past the third are ignored.
					string[] aSerialNoPartsString = sFullText.Split(sStrings,System.StringSplitOptions.None);

					bool bEditBox1 = true;
					if (aSerialNoPartsString.Length > 1)
					{
						mTbSerialNoPart2.Text = aSerialNoPartsString[1];
						bEditBox1 = false;
					}

					if (aSerialNoPartsString.Length > 2)
					{
						mTbSerialNoPart3.Text = aSerialNoPartsString[2];
						bEditBox1 = false;
					}

					if (! bEditBox1)
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Enter moves focus to the next box, cycling from part 3 back to part 1, and Escape
		/// (character 27) restores the text saved on focus. Each assignment to Handled sets it
		/// false for ordinary keys, so they still reach the box.
		/// </summary>
		private void SerialNo_Part1_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.Handled = (e.KeyChar == '\r'))
			{
				mTbSerialNoPart2.Focus();
				return;
			}

			if (e.Handled = (e.KeyChar == (char)27))
			{
				mTbSerialNoPart1.Text = mStoredText;
				return;
			} 
		}


		private void SerialNo_Part2_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.Handled = (e.KeyChar == '\r'))
			{
				mTbSerialNoPart3.Focus();
				return;
			}

			if (e.Handled = (e.KeyChar == (char)27))
			{
				mTbSerialNoPart2.Text = mStoredText;
				return;
			} 
		}

		private void SerialNo_Part3_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.Handled = (e.KeyChar == '\r'))
			{
				mTbSerialNoPart1.Focus();
				return;
			}

			if (e.Handled = (e.KeyChar == (char)27))
			{
				mTbSerialNoPart3.Text = mStoredText;
				return;
			}
		}

		/// <summary>
		/// Saves the box text on focus so Escape can restore it.
		/// </summary>
		private void mTbIdPart1_Enter(object sender, EventArgs e)
		{
			mStoredText = mTbSerialNoPart1.Text;
		}

		private void mTbIdPart2_Enter(object sender, EventArgs e)
		{
			mStoredText = mTbSerialNoPart2.Text;
		}

		private void mTbIdPart3_Enter(object sender, EventArgs e)
		{
			mStoredText = mTbSerialNoPart3.Text;
		}

		private void mRbChoice_MouseClick(object sender, MouseEventArgs e)
		{
			ToggleUiBySettings();

			UpdateLicOrder();
		}

		/// <summary>
		/// Ticking switches ConnectionType to the LabelText.GetFooter() value and forces the
		/// single-user code. It shows the first dongle's address, or a string-table text if that
		/// address is empty, or nothing if there is no dongle. Unticking restores the GetTitle()
		/// value and clears the address.
		/// </summary>
		private void mRbIpv6LinkLocalChoice_MouseClick(object sender, MouseEventArgs e)
		{
			if (mUiRbtnIPv6LinkLocal.Checked)
			{
				mLicOrder.ConnectionType = LabelText.GetFooter();

				if (mLicOrder.Dongles != null && mLicOrder.Dongles.Count > 0)
				{
					if (mLicOrder.Dongles[0].Address.Length > 0)
					{
						mTbIpv6LinkLocalPart1.Text = mLicOrder.Dongles[0].Address;
					}
					else
					{
						mTbIpv6LinkLocalPart1.Text = StringTable.GetString(33696);  
					}
				}
				else
				{
					mTbIpv6LinkLocalPart1.Text = "";
				}

				mLicOrder.ProductCode = StringTable.GetString(21834);  
			}
			else
			{
				mLicOrder.ConnectionType = LabelText.GetTitle();
				mTbIpv6LinkLocalPart1.Text = "";
			}

			ToggleUiBySettings();
		}

		/// <summary>
		/// Wired to VisibleChanged; refreshes only when the page is visible and the application
		/// state changed after this page's last refresh, then records that time.
		/// </summary>
		private void MainForm_ResizeEnd(object sender, EventArgs e)
		{
			if (Visible)
			{
				if (LastUpdated < Startup2.GetAppState().GetLastUpdated())
				{
					ToggleUiBySettings();

					LastUpdated = Startup2.GetAppState().GetLastUpdated();
				}
			}
		}

		private void SelectSingleUserOrConcLicense_Load(object sender, EventArgs e)
		{
			// Any activation type other than Manual checks the automatic button.
			mRbAutomatic.Checked = ! (mLicOrder.ActivationType == LicenceActivator.ActivationKind.Manual);
			mRbManually.Checked = (mLicOrder.ActivationType == LicenceActivator.ActivationKind.Manual);
		}

		/// <summary>
		/// Manual activation always uses the single-user code. If the first dongle has no address,
		/// the IPv6 option is unticked and ConnectionType is reset to the GetTitle() value,
		/// matching the disabled state ToggleUiBySettings then applies.
		/// </summary>
		private void mRbManually_Click(object sender, EventArgs e)
		{
			mLicOrder.ActivationType = LicenceActivator.ActivationKind.Manual;
			mLicOrder.ProductCode = StringTable.GetString(21834);

			if (mLicOrder.Dongles != null && mLicOrder.Dongles.Count > 0)
			{
				if (mLicOrder.Dongles[0].Address.Length == 0)
				{
					mUiRbtnIPv6LinkLocal.Checked = false;
					mLicOrder.ConnectionType = LabelText.GetTitle();
				}
			}

			ToggleUiBySettings();

			UpdateLicOrder();
		}

		private void mRbAutomatic_Click(object sender, EventArgs e)
		{
			mLicOrder.ActivationType = LicenceActivator.ActivationKind.Automatic;

			ToggleUiBySettings();

			UpdateLicOrder();
		}

		private void mRbSingleUserLicenseChoice_Click(object sender, EventArgs e)
		{
			// The button's own check state selects the code; unchecked selects the other one.
			mLicOrder.ProductCode = mRbSingleUserLicenseChoice.Checked ? StringTable.GetString(21834): StringTable.GetString(21840);
		}

		private void mRbConcurrentLicenseChoice_Click(object sender, EventArgs e)
		{
			mLicOrder.ProductCode = mRbConcurrentLicenseChoice.Checked ? StringTable.GetString(21840) : StringTable.GetString(21834);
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
		/// Builds and wires the controls. Each control takes its name and resource key from the
		/// string table, the three serial boxes force upper case, and the address box is read-only.
		/// Layout stays suspended until every control is added.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(LmPage_SelectSerialnumber));
			mTbSerialNoPart3 = new StyledTextBox();
			mLbSerialNoDash2 = new StyledLabel();
			mTbSerialNoPart1 = new StyledTextBox();
			mTbSerialNoPart2 = new StyledTextBox();
			mLbSerialNoDash1 = new StyledLabel();
			mLbTitle = new StyledLabel();
			mPnlSerialNo = new BorderlessPanel();
			mGbLicenseType = new GroupBox();
			mRbSingleUserLicenseChoice = new RadioButton();
			mRbConcurrentLicenseChoice = new RadioButton();
			mRbAutomatic = new RadioButton();
			mRbManually = new RadioButton();
			mTbIpv6LinkLocalPart1 = new StyledTextBox();
			mUiRbtnIPv6LinkLocal = new TransparentCheckBox();
			mLbDocInfo = new StyledLabel();
			mPnlSerialNo.SuspendLayout();
			mGbLicenseType.SuspendLayout();
			this.SuspendLayout();
			// 
			// mTbSerialNoPart3
			// 
			resources.ApplyResources(mTbSerialNoPart3, StringTable.GetString(33706));
			mTbSerialNoPart3.BackColor = Color.FromArgb(255, 255, 255);
			mTbSerialNoPart3.CharacterCasing = CharacterCasing.Upper;
			mTbSerialNoPart3.ForeColor = Color.Black;
			mTbSerialNoPart3.Name = StringTable.GetString(33706);
			mTbSerialNoPart3.TextChanged += new EventHandler(mTbSerialNo_Part3_TextChanged);
			mTbSerialNoPart3.Enter += new EventHandler(mTbIdPart3_Enter);
			mTbSerialNoPart3.KeyPress += new KeyPressEventHandler(SerialNo_Part3_KeyPress);
			// 
			// mLbSerialNoDash2
			// 
			resources.ApplyResources(mLbSerialNoDash2, StringTable.GetString(33720));
			mLbSerialNoDash2.BackColor = Color.Transparent;
			mLbSerialNoDash2.ForeColor = Color.Black;
			mLbSerialNoDash2.Name = StringTable.GetString(33720);
			// 
			// mTbSerialNoPart1
			// 
			resources.ApplyResources(mTbSerialNoPart1, StringTable.GetString(33738));
			mTbSerialNoPart1.BackColor = Color.FromArgb(255, 255, 255);
			mTbSerialNoPart1.CharacterCasing = CharacterCasing.Upper;
			mTbSerialNoPart1.ForeColor = Color.Black;
			mTbSerialNoPart1.Name = StringTable.GetString(33738);
			mTbSerialNoPart1.TextChanged += new EventHandler(mTbSerialNo_Part1_TextChanged);
			mTbSerialNoPart1.Enter += new EventHandler(mTbIdPart1_Enter);
			mTbSerialNoPart1.KeyPress += new KeyPressEventHandler(SerialNo_Part1_KeyPress);
			// 
			// mTbSerialNoPart2
			// 
			resources.ApplyResources(mTbSerialNoPart2, StringTable.GetString(33752));
			mTbSerialNoPart2.BackColor = Color.FromArgb(255, 255, 255);
			mTbSerialNoPart2.CharacterCasing = CharacterCasing.Upper;
			mTbSerialNoPart2.ForeColor = Color.Black;
			mTbSerialNoPart2.Name = StringTable.GetString(33752);
			mTbSerialNoPart2.TextChanged += new EventHandler(mTbSerialNo_Part2_TextChanged);
			mTbSerialNoPart2.Enter += new EventHandler(mTbIdPart2_Enter);
			mTbSerialNoPart2.KeyPress += new KeyPressEventHandler(SerialNo_Part2_KeyPress);
			// 
			// mLbSerialNoDash1
			// 
			resources.ApplyResources(mLbSerialNoDash1, StringTable.GetString(29806));
			mLbSerialNoDash1.BackColor = Color.Transparent;
			mLbSerialNoDash1.ForeColor = Color.Black;
			mLbSerialNoDash1.Name = StringTable.GetString(29806);
			// 
			// mLbTitle
			// 
			resources.ApplyResources(mLbTitle, StringTable.GetString(28938));
			mLbTitle.BackColor = Color.Transparent;
			mLbTitle.ForeColor = Color.Black;
			mLbTitle.Name = StringTable.GetString(28938);
			// 
			// mPnlSerialNo
			// 
			resources.ApplyResources(mPnlSerialNo, StringTable.GetString(33766));
			mPnlSerialNo.BackColor = Color.FromArgb(240, 240, 240);
			mPnlSerialNo.Controls.Add(mGbLicenseType);
			mPnlSerialNo.Controls.Add(mRbAutomatic);
			mPnlSerialNo.Controls.Add(mRbManually);
			mPnlSerialNo.Controls.Add(mTbIpv6LinkLocalPart1);
			mPnlSerialNo.Controls.Add(mUiRbtnIPv6LinkLocal);
			mPnlSerialNo.Controls.Add(mTbSerialNoPart3);
			mPnlSerialNo.Controls.Add(mLbSerialNoDash1);
			mPnlSerialNo.Controls.Add(mTbSerialNoPart2);
			mPnlSerialNo.Controls.Add(mTbSerialNoPart1);
			mPnlSerialNo.Controls.Add(mLbSerialNoDash2);
			mPnlSerialNo.Name = StringTable.GetString(33766);
			// 
			// mGbLicenseType
			// 
			resources.ApplyResources(mGbLicenseType, StringTable.GetString(33794));
			mGbLicenseType.BackColor = Color.Transparent;
			mGbLicenseType.Controls.Add(mRbSingleUserLicenseChoice);
			mGbLicenseType.Controls.Add(mRbConcurrentLicenseChoice);
			mGbLicenseType.ForeColor = Color.Transparent;
			mGbLicenseType.Name = StringTable.GetString(33794);
			mGbLicenseType.TabStop = false;
			// 
			// mRbSingleUserLicenseChoice
			// 
			resources.ApplyResources(mRbSingleUserLicenseChoice, StringTable.GetString(33816));
			mRbSingleUserLicenseChoice.BackColor = Color.Transparent;
			mRbSingleUserLicenseChoice.ForeColor = Color.Black;
			mRbSingleUserLicenseChoice.Name = StringTable.GetString(33816);
			mRbSingleUserLicenseChoice.TabStop = true;
			mRbSingleUserLicenseChoice.UseVisualStyleBackColor = false;
			mRbSingleUserLicenseChoice.Click += new EventHandler(mRbSingleUserLicenseChoice_Click);
			// 
			// mRbConcurrentLicenseChoice
			// 
			resources.ApplyResources(mRbConcurrentLicenseChoice, StringTable.GetString(33876));
			mRbConcurrentLicenseChoice.BackColor = Color.Transparent;
			mRbConcurrentLicenseChoice.ForeColor = Color.Black;
			mRbConcurrentLicenseChoice.Name = StringTable.GetString(33876);
			mRbConcurrentLicenseChoice.TabStop = true;
			mRbConcurrentLicenseChoice.UseVisualStyleBackColor = false;
			mRbConcurrentLicenseChoice.Click += new EventHandler(mRbConcurrentLicenseChoice_Click);
			// 
			// mRbAutomatic
			// 
			resources.ApplyResources(mRbAutomatic, StringTable.GetString(33936));
			mRbAutomatic.BackColor = Color.Transparent;
			mRbAutomatic.ForeColor = Color.Black;
			mRbAutomatic.Name = StringTable.GetString(33936);
			mRbAutomatic.TabStop = true;
			mRbAutomatic.UseVisualStyleBackColor = false;
			mRbAutomatic.Click += new EventHandler(mRbAutomatic_Click);
			// 
			// mRbManually
			// 
			resources.ApplyResources(mRbManually, StringTable.GetString(33988));
			mRbManually.BackColor = Color.Transparent;
			mRbManually.ForeColor = Color.Black;
			mRbManually.Name = StringTable.GetString(33988);
			mRbManually.TabStop = true;
			mRbManually.UseVisualStyleBackColor = false;
			mRbManually.Click += new EventHandler(mRbManually_Click);
			// 
			// mTbIpv6LinkLocalPart1
			// 
			resources.ApplyResources(mTbIpv6LinkLocalPart1, StringTable.GetString(29098));
			mTbIpv6LinkLocalPart1.BackColor = Color.FromArgb(255, 255, 255);
			mTbIpv6LinkLocalPart1.Cursor = Cursors.Arrow;
			mTbIpv6LinkLocalPart1.Name = StringTable.GetString(29098);
			mTbIpv6LinkLocalPart1.ReadOnly = true;
			// 
			// mUiRbtnIPv6LinkLocal
			// 
			resources.ApplyResources(mUiRbtnIPv6LinkLocal, StringTable.GetString(29036));
			mUiRbtnIPv6LinkLocal.BackColor = Color.Transparent;
			mUiRbtnIPv6LinkLocal.ForeColor = Color.Black;
			mUiRbtnIPv6LinkLocal.Name = StringTable.GetString(29036);
			mUiRbtnIPv6LinkLocal.UseVisualStyleBackColor = false;
			mUiRbtnIPv6LinkLocal.MouseClick += new MouseEventHandler(mRbIpv6LinkLocalChoice_MouseClick);
			// 
			// mLbDocInfo
			// 
			resources.ApplyResources(mLbDocInfo, StringTable.GetString(34042));
			mLbDocInfo.BackColor = Color.Transparent;
			mLbDocInfo.ForeColor = Color.Black;
			mLbDocInfo.Name = StringTable.GetString(34042);
			// 
			// LmPage_SelectSerialnumber
			// 
			resources.ApplyResources(this, StringTable.GetString(24858));
			this.Controls.Add(mLbDocInfo);
			this.Controls.Add(mPnlSerialNo);
			this.Controls.Add(mLbTitle);
			this.Name = StringTable.GetString(34088);
			this.Load += new EventHandler(SelectSingleUserOrConcLicense_Load);
			this.SizeChanged += new EventHandler(Page_SizeChanged);
			this.VisibleChanged += new EventHandler(MainForm_ResizeEnd);
			mPnlSerialNo.ResumeLayout(false);
			mPnlSerialNo.PerformLayout();
			mGbLicenseType.ResumeLayout(false);
			mGbLicenseType.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
