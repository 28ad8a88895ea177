/*
 * Edits the application's proxy and TLS settings in a WinForms view. A ConfigRecord working copy,
 * m_ProxyParam, is loaded from the app state by setDefaultValue. The wired radio and text handlers
 * each write one field into it, then call refreshControlPos to compare it with the app state,
 * validate it and enable Apply. Radio handlers also call refreshRadioBtnState to enable the
 * matching inputs. Apply, or CanSwitch when the view is left with a valid change, saves through
 * SetDataToDataBase, which reloads the copy, and showing the view again reloads it too.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Fleet.Entries;
using Launcher;

namespace miroTor
{
    public class VwAdminInternetOptions : ViewBase
    {
        /// <summary>
        /// Working copy that the handlers edit. It is compared field by field against the app
        /// state's proxy parameters to detect changes, and is written back only on save.
        /// </summary>
        private ConfigRecord m_ProxyParam;
        /// <summary>
        /// True when the working copy differs from the app state in any field. It is recomputed by
        /// refreshControlPos on every change and read by CanSwitch.
        /// </summary>
        private bool m_bDataChanged;
        /// <summary>
        /// Sticky flag for the Location field: once Location differs it stays true, even if the
        /// text is typed back to its old value, until SetDataToDataBase clears it.
        /// </summary>
        private bool m_bDataChanged_Addr;

        private System.ComponentModel.IContainer components = null;
        private CenteredLabels.CenteredLabel _TitleView_Main;
        private BorderlessPanels.BorderlessPanel _Panel_ProxySetting;
        private LmRadioButton _RadioBtn_NoProxy;
        private Labels.StyledLabel _Label_ProxyPasswordMsg;
        private Labels.StyledLabel _Label_ProxyUserIdMsg;
        private TextBoxes.StyledTextBox _LinkLabel_ProxyPort;
        private Labels.StyledLabel _Label_ProxyPortMsg;
        private Labels.StyledLabel _Label_ProxyAddrMsg;
        private TextBoxes.StyledTextBox _LinkLabel_ProxyAddress;
        private LmRadioButton _RadioButton_ProxyUseHttp;
        private TextBoxes.StyledTextBox _LinkLabel_ProxyPassword;
        private TextBoxes.StyledTextBox _LinkLabel_ProxyUserId;
        private StyledLabels.HeaderLabel _Label_InetMsgText;
        private CaptionLabels.CaptionLabel _Label_Description;
        private LmRadioButton _RadioBtn_AutoSetting;
        private LmRadioButton _RadioBtn_ManualSetting;
        private Labels.StyledLabel _Label_Authentication;
        private Panel _Panel_ProxyType;
        private Panel _Panel_Authentication;
        private StyledLinks.HyperlinkLabel _LinkLabel_Apply;
        private GradientControls.GradientPanel _Panel_Header;
        private LmRadioButton _RadioButton_ProxyUseHttps;
        private Labels.StyledLabel _Label_ProxyServer;
        private Panel _Panel_TLSVersion;
        private LmRadioButton _RadioButton_TLSVersion_Automatic;
        private LmRadioButton _RadioButton_TLSVersion_1_2;
        private Labels.StyledLabel _Label_TLSVersion;

        public VwAdminInternetOptions() : base(View.VwInternetOptions)
        {
            components = null;

            m_ProxyParam = new ConfigRecord(Startup2.GetLogger(), Startup2.GetConfigProvider());

            // Set before InitializeComponent subscribes VisibleChanged, so that handler does not
            // run here.
            this.Visible = false;
            InitializeComponent();
            _Panel_ProxySetting.GradientAngle = 1;

            _LinkLabel_Apply.ResetDefaults();
            _Label_Description.SetLineCount(2);
            _Label_Description.SetAlignment(ContentAlignment.MiddleLeft);
            _Label_Description.Text = Properties.Resources.DescText_InetOptions;

            m_bDataChanged = false;
            m_bDataChanged_Addr = false;

            // setDefaultValue must run before the two refresh calls, since both read m_ProxyParam.
            // Its Checked and Text assignments already raise the wired change handlers.
            setDefaultValue();
            refreshControlPos();
            refreshRadioBtnState();
            relocate();

            // Re-applies the radio states from the loaded copy after the handlers raised during
            // setDefaultValue have run.
            _RadioBtn_NoProxy.Checked = m_ProxyParam.Alias.Equals(ConfigRecord.ProxyLocationType.PROXY_NONE.ToString());
            _RadioButton_ProxyUseHttp.Checked = m_ProxyParam.Alias.Equals(ConfigRecord.ProxyLocationType.HTTP_PROXY.ToString());
            _RadioButton_ProxyUseHttps.Checked = m_ProxyParam.Alias.Equals(ConfigRecord.ProxyLocationType.HTTPS_PROXY.ToString());
            _RadioBtn_AutoSetting.Checked = m_ProxyParam.Owner.Equals(ConfigRecord.ProxySetting.AutoConfigScript.ToString());
            _RadioBtn_ManualSetting.Checked = m_ProxyParam.Owner.Equals(ConfigRecord.ProxySetting.ManualConfigScript.ToString());
            // Any Tag other than TLS12 shows the automatic choice, so exactly one TLS button ends
            // up checked.
            _RadioButton_TLSVersion_Automatic.Checked = !m_ProxyParam.Tag.Equals(Security.SslProtocol.TLS12.ToString());
            _RadioButton_TLSVersion_1_2.Checked = m_ProxyParam.Tag.Equals(Security.SslProtocol.TLS12.ToString());

            _Panel_ProxyType.BackColor = Color.Transparent;
            _Panel_Authentication.BackColor = Color.Transparent;
            _Panel_TLSVersion.BackColor = Color.Transparent;

            _Panel_Header.UseGradient = false;
            _Panel_Header.GradientAngle = 20;

            _RadioButton_TLSVersion_Automatic.Text = Properties.Resources.DescText_ProxyTLSVersion_Automatic;
        }

        private void setDefaultValue()
        {
            // Copies the app state's parameters into the working copy before pushing them into the
            // controls. Each assignment below can raise a change handler, which writes the same
            // value back and revalidates.
            m_ProxyParam.CopyFrom(Startup2.GetAppState().GetProxyParam());

            _RadioBtn_NoProxy.Checked = m_ProxyParam.Alias.Equals(ConfigRecord.ProxyLocationType.PROXY_NONE.ToString());
            _RadioButton_ProxyUseHttp.Checked = m_ProxyParam.Alias.Equals(ConfigRecord.ProxyLocationType.HTTP_PROXY.ToString());
            _RadioButton_ProxyUseHttps.Checked = m_ProxyParam.Alias.Equals(ConfigRecord.ProxyLocationType.HTTPS_PROXY.ToString());
            _RadioBtn_AutoSetting.Checked = m_ProxyParam.Owner.Equals(ConfigRecord.ProxySetting.AutoConfigScript.ToString());
            _RadioBtn_ManualSetting.Checked = m_ProxyParam.Owner.Equals(ConfigRecord.ProxySetting.ManualConfigScript.ToString());

            // Text boxes map to fields as address to Hostname, port to Region, user id to Label
            // and password to Location. The TextChanged handlers use the same mapping.
            _LinkLabel_ProxyAddress.Text = m_ProxyParam.Hostname;
            _LinkLabel_ProxyPort.Text = m_ProxyParam.Region;
            _LinkLabel_ProxyUserId.Text = m_ProxyParam.Label;
            _LinkLabel_ProxyPassword.Text = m_ProxyParam.Location;

            _RadioButton_TLSVersion_Automatic.Checked = !m_ProxyParam.Tag.Equals(Security.SslProtocol.TLS12.ToString());
            _RadioButton_TLSVersion_1_2.Checked = m_ProxyParam.Tag.Equals(Security.SslProtocol.TLS12.ToString());
        }

        private void relocate()
        {
            int margin = Startup2.GetAppState().GetThemeSettings().MARGIN;

            // Centers the title: with a client width of 800 and a title width of 200, Left = 400 -
            // 100 = 300.
            _TitleView_Main.Left = (ClientSize.Width / 2) - (_TitleView_Main.Size.Width / 2);
            _TitleView_Main.Top = margin;

            _Panel_Header.Top = Startup2.GetAppState().GetThemeSettings().GetMargin();
            _Panel_Header.Left = margin;
            _Panel_Header.Width = ClientSize.Width - 2 * margin;

            _Label_Description.Left = 2 * margin;
            _Label_Description.Width = ClientSize.Width - 4 * margin;
            _Label_Description.Top = _TitleView_Main.Bottom + margin;

            _Panel_ProxySetting.Left = 2 * margin;
            _Panel_ProxySetting.Top = _Label_Description.Bottom;
            _Panel_ProxySetting.Width = ClientSize.Width - 4 * margin;
            _LinkLabel_Apply.Top = _Panel_ProxySetting.Bottom + margin;
            _LinkLabel_Apply.Left = _Panel_ProxySetting.Right - _LinkLabel_Apply.Width;

            _Label_InetMsgText.Left = 2 * margin;
            // The message label fills the row left of Apply with a 10-pixel gap: with width 800,
            // margin 10 and Apply width 60, width = 800 - 40 - 60 - 10 = 690.
            _Label_InetMsgText.Width = ClientSize.Width - 4 * margin - _LinkLabel_Apply.Width - 10;
            _Label_InetMsgText.Top = _Panel_ProxySetting.Bottom + margin;
        }

        /// <summary>
        /// Decides whether the view may be left. Unchanged data always allows it. Changed data with
        /// Apply enabled is saved silently and allows it. Changed data with Apply disabled asks the
        /// user: OK keeps the view (returns false), and any other result leaves it with the edits
        /// unsaved.
        /// </summary>
        internal override bool CanSwitch()
        {
            bool bRtn = true;
            if (m_bDataChanged)
            {
                if (_LinkLabel_Apply.IsStyleEnabled)
                {
                    SetDataToDataBase();
                }
                else
                {
                    SelectOkCancelDialog okCancel = new SelectOkCancelDialog(Properties.Resources.ErrMsg_DataCannotSaved);
                    bRtn = okCancel.ShowDialog(this).Equals(DialogResult.OK) ? false : true;
                }
            }
            return bRtn;
        }

        /// <summary>
        /// Address and port inputs are enabled only while Alias is HTTP_PROXY, so HTTPS_PROXY and
        /// PROXY_NONE leave them inactive. The user id and password inputs are enabled only while
        /// Owner is ManualConfigScript.
        /// </summary>
        private void refreshRadioBtnState()
        {
            bool isManualSelected = m_ProxyParam.Alias.Equals(ConfigRecord.ProxyLocationType.HTTP_PROXY.ToString());
            bool isAutoSelected = m_ProxyParam.Owner.Equals(ConfigRecord.ProxySetting.ManualConfigScript.ToString());

            _LinkLabel_ProxyAddress.SetActiveState(isManualSelected);
            _LinkLabel_ProxyPort.SetActiveState(isManualSelected);
            _Label_ProxyAddrMsg.Enabled = isManualSelected;
            _Label_ProxyPortMsg.Enabled = isManualSelected;

            _LinkLabel_ProxyUserId.SetActiveState(isAutoSelected);
            _LinkLabel_ProxyPassword.SetActiveState(isAutoSelected);
            _Label_ProxyUserIdMsg.Enabled = isAutoSelected;
            _Label_ProxyPasswordMsg.Enabled = isAutoSelected;
        }

        /// <summary>
        /// Recomputes the change flag and validates the working copy. It enables Apply only when
        /// something changed and the checks pass, and shows the first error message found. It moves
        /// no controls.
        /// </summary>
        private void refreshControlPos()
        {
            m_bDataChanged = false;

            m_bDataChanged |= !m_ProxyParam.Alias.Equals(Startup2.GetAppState().GetProxyParam().Alias);
            m_bDataChanged |= !m_ProxyParam.Hostname.Equals(Startup2.GetAppState().GetProxyParam().Hostname);
            m_bDataChanged |= !m_ProxyParam.Region.Equals(Startup2.GetAppState().GetProxyParam().Region);
            m_bDataChanged |= !m_ProxyParam.Owner.Equals(Startup2.GetAppState().GetProxyParam().Owner);
            m_bDataChanged |= !m_ProxyParam.Label.Equals(Startup2.GetAppState().GetProxyParam().Label);
            m_bDataChanged |= !m_ProxyParam.Tag.Equals(Startup2.GetAppState().GetProxyParam().Tag);

            // Location is re-compared only while the sticky flag is false; see
            // m_bDataChanged_Addr.
            if (!m_bDataChanged_Addr)
            {
                m_bDataChanged_Addr = !m_ProxyParam.Location.Equals(Startup2.GetAppState().GetProxyParam().Location);
            }

            m_bDataChanged |= m_bDataChanged_Addr;

            // Starting from the change flag keeps Apply disabled when the copy matches the app
            // state, even if every field is valid.
            bool isValid = m_bDataChanged;
            string errorMsg = "";

            if (m_ProxyParam.Alias.Equals(ConfigRecord.ProxyLocationType.HTTP_PROXY.ToString()))
            {
                bool isAddressValid = false;
                bool isPortValid = false;

                // A host with exactly four dot-separated parts must pass IsValidIpv4. Any other
                // non-empty host is accepted, and an empty host is rejected. The port is checked
                // only once the address passes.
                string[] addr = m_ProxyParam.Hostname.Split('.');
                // An empty host splits into one empty part, so it fails the second test. "proxy"
                // splits into one non-empty part and passes, which leads to the IsNumber check on
                // Region.
                if (addr.Length == 4 && !m_ProxyParam.IsValidIpv4(m_ProxyParam.Hostname))
                {
                    errorMsg = Properties.Resources.ProxyMsgText_OptionsAddress;
                }
                else if (addr.Length != 4 && m_ProxyParam.Hostname.Length == 0)
                {
                    errorMsg = Properties.Resources.ProxyMsgText_OptionsAddress;
                }
                else
                {
                    isAddressValid = true;

                    if (!m_ProxyParam.IsNumber(m_ProxyParam.Region))
                    {
                        errorMsg = Properties.Resources.ProxyMsgText_OptionsPort;
                    }
                    else
                    {
                        isPortValid = true;
                    }
                }

                isValid = isValid && isAddressValid && isPortValid;
            }

            // When Owner is ManualConfigScript, Label and Location must both be non-empty. Their
            // messages appear only if no address or port message was set, and the Label message
            // takes precedence over the Location one.
            if (m_ProxyParam.Owner.Equals(ConfigRecord.ProxySetting.ManualConfigScript.ToString()))
            {
                isValid = isValid && (m_ProxyParam.Label.Length > 0 && m_ProxyParam.Location.Length > 0);
                if ((m_ProxyParam.Label.Length == 0) && (errorMsg.Length == 0))
                {
                    errorMsg = Properties.Resources.ProxyMsgText_OptionsUserName;
                }
                else if ((m_ProxyParam.Location.Length == 0) && (errorMsg.Length == 0))
                {
                    errorMsg = Properties.Resources.ProxyMsgText_OptionsPwd;
                }
            }

            // Apply's enabled style is what both the Apply click handler and CanSwitch check
            // before saving.
            _LinkLabel_Apply.SetStyleEnabled(isValid);

            if (errorMsg.Length > 0)
            {
                _Label_InetMsgText.Visible = true;
                _Label_InetMsgText.Text = errorMsg;
            }
            else
            {
                _Label_InetMsgText.Visible = false;
                _Label_InetMsgText.Text = "";
            }
        }

        /// <summary>
        /// Saves the working copy through the app state, then reloads it so the controls and flags
        /// reflect the app state again.
        /// </summary>
        private void SetDataToDataBase()
        {
            Startup2.GetAppState().SaveProxyConfig(m_ProxyParam);
            // Cleared before setDefaultValue, because the reload raises TextChanged handlers that
            // call refreshControlPos. A flag still true would skip the Location comparison and
            // keep reporting a change.
            m_bDataChanged_Addr = false;

            setDefaultValue();

            refreshControlPos();
            refreshRadioBtnState();
        }

        private void VwAdminInternetOptions_SizeChanged(object sender, EventArgs e)
        {
            relocate();
        }

        /// <summary>
        /// Each proxy-type handler writes Alias only when its own button becomes checked. The
        /// uncheck event of the previous button leaves Alias unchanged.
        /// </summary>
        private void _RadioBtn_NoProxy_CheckedChanged(object sender, EventArgs e)
        {
            m_ProxyParam.Alias = _RadioBtn_NoProxy.Checked ? ConfigRecord.ProxyLocationType.PROXY_NONE.ToString() : m_ProxyParam.Alias;
            refreshControlPos();
            refreshRadioBtnState();
        }

        private void _RadioButton_ProxyUseHttp_CheckedChanged(object sender, EventArgs e)
        {
            m_ProxyParam.Alias = _RadioButton_ProxyUseHttp.Checked ? ConfigRecord.ProxyLocationType.HTTP_PROXY.ToString() : m_ProxyParam.Alias;
            refreshControlPos();
            refreshRadioBtnState();
        }

        private void _RadioBtn_UseProxyUrl_CheckedChanged(object sender, EventArgs e)
        {
            m_ProxyParam.Alias = _RadioButton_ProxyUseHttps.Checked ? ConfigRecord.ProxyLocationType.HTTPS_PROXY.ToString() : m_ProxyParam.Alias;
            refreshControlPos();
            refreshRadioBtnState();
        }

        /// <summary>
        /// Wired only to the auto button. Owner is chosen from the manual button's state:
        /// ManualConfigScript while that button is checked, AutoConfigScript otherwise.
        /// </summary>
        private void _RadioBtn_AutoSetting_CheckedChanged(object sender, EventArgs e)
        {
            m_ProxyParam.Owner = _RadioBtn_ManualSetting.Checked ? ConfigRecord.ProxySetting.ManualConfigScript.ToString() :
                                        ConfigRecord.ProxySetting.AutoConfigScript.ToString();
            refreshControlPos();
            refreshRadioBtnState();
        }

        /// <summary>
        /// Wired only to the automatic button. It checks both buttons to write ALLTLS or TLS12, and
        /// leaves Tag unchanged if neither is checked.
        /// </summary>
        private void _RadioButton_TLSVersion_CheckedChanged(object sender, EventArgs e)
        {
            if (_RadioButton_TLSVersion_Automatic.Checked)
                m_ProxyParam.Tag = Security.SslProtocol.ALLTLS.ToString();
            else if (_RadioButton_TLSVersion_1_2.Checked)
                m_ProxyParam.Tag = Security.SslProtocol.TLS12.ToString();

            refreshControlPos();
            refreshRadioBtnState();
        }

        /// <summary>
        /// Text handlers copy their field and revalidate. Radio enable state is not refreshed
        /// because it depends only on Alias and Owner.
        /// </summary>
        private void _LinkLabel_ProxyAddress_Changed(object sender, EventArgs e)
        {
            m_ProxyParam.Hostname = _LinkLabel_ProxyAddress.Text;
            refreshControlPos();
        }

        private void _LinkLabel_ProxyPort_Changed(object sender, EventArgs e)
        {
            m_ProxyParam.Region = _LinkLabel_ProxyPort.Text;
            refreshControlPos();
        }

        private void _LinkLabel_ProxyUserId_Changed(object sender, EventArgs e)
        {
            m_ProxyParam.Label = _LinkLabel_ProxyUserId.Text;
            refreshControlPos();
        }

        private void _LinkLabel_ProxyPassword_Changed(object sender, EventArgs e)
        {
            m_ProxyParam.Location = _LinkLabel_ProxyPassword.Text;
            refreshControlPos();
        }

        /// <summary>
        /// Saves only while Apply is styled enabled, meaning the last refreshControlPos found a
        /// valid change.
        /// </summary>
        private void _LinkLabel_Apply_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (_LinkLabel_Apply.IsStyleEnabled)
            {
                SetDataToDataBase();
            }
        }

        /// <summary>
        /// Reloads from the app state each time the view is shown, discarding unsaved edits from an
        /// earlier visit.
        /// </summary>
        private void VwAdminInternetOptions_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                setDefaultValue();
                refreshControlPos();
                refreshRadioBtnState();
            }
        }

        /// <summary>
        /// Disposes the designer container when disposing, then lets the base class release the
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and wires the controls. Only the automatic TLS button and the auto authentication
        /// button get CheckedChanged handlers; the TLS 1.2 and manual buttons have none.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VwAdminInternetOptions));
            this._LinkLabel_Apply = new StyledLinks.HyperlinkLabel();
            this._Label_Description = new CaptionLabels.CaptionLabel();
            this._Label_InetMsgText = new StyledLabels.HeaderLabel();
            this._Panel_ProxySetting = new BorderlessPanels.BorderlessPanel();
            this._Panel_TLSVersion = new System.Windows.Forms.Panel();
            this._RadioButton_TLSVersion_Automatic = new LmRadioButton();
            this._RadioButton_TLSVersion_1_2 = new LmRadioButton();
            this._Label_TLSVersion = new Labels.StyledLabel();
            this._Label_ProxyServer = new Labels.StyledLabel();
            this._Panel_Authentication = new System.Windows.Forms.Panel();
            this._RadioBtn_AutoSetting = new LmRadioButton();
            this._RadioBtn_ManualSetting = new LmRadioButton();
            this._Label_Authentication = new Labels.StyledLabel();
            this._LinkLabel_ProxyPassword = new TextBoxes.StyledTextBox();
            this._LinkLabel_ProxyUserId = new TextBoxes.StyledTextBox();
            this._Label_ProxyPasswordMsg = new Labels.StyledLabel();
            this._Label_ProxyUserIdMsg = new Labels.StyledLabel();
            this._Panel_ProxyType = new System.Windows.Forms.Panel();
            this._RadioButton_ProxyUseHttps = new LmRadioButton();
            this._Label_ProxyAddrMsg = new Labels.StyledLabel();
            this._RadioBtn_NoProxy = new LmRadioButton();
            this._RadioButton_ProxyUseHttp = new LmRadioButton();
            this._LinkLabel_ProxyPort = new TextBoxes.StyledTextBox();
            this._LinkLabel_ProxyAddress = new TextBoxes.StyledTextBox();
            this._Label_ProxyPortMsg = new Labels.StyledLabel();
            this._TitleView_Main = new CenteredLabels.CenteredLabel();
            this._Panel_Header = new GradientControls.GradientPanel();
            this._Panel_ProxySetting.SuspendLayout();
            this._Panel_TLSVersion.SuspendLayout();
            this._Panel_Authentication.SuspendLayout();
            this._Panel_ProxyType.SuspendLayout();
            this.SuspendLayout();
            // 
            // _LinkLabel_Apply
            // 
            this._LinkLabel_Apply.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 106, 202);
            resources.ApplyResources(this._LinkLabel_Apply, "_LinkLabel_Apply");
            this._LinkLabel_Apply.BackColor = System.Drawing.Color.Transparent;
            this._LinkLabel_Apply.DisabledLinkColor = System.Drawing.Color.FromArgb(160, 160, 160);
            this._LinkLabel_Apply.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this._LinkLabel_Apply.LinkColor = System.Drawing.Color.FromArgb(0, 106, 202);
            this._LinkLabel_Apply.Name = "_LinkLabel_Apply";
            this._LinkLabel_Apply.TabStop = true;
            this._LinkLabel_Apply.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._LinkLabel_Apply_LinkClicked);
            // 
            // _Label_Description
            // 
            this._Label_Description.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this._Label_Description, "_Label_Description");
            this._Label_Description.ForeColor = System.Drawing.Color.FromArgb(25, 25, 25);
            this._Label_Description.Name = "_Label_Description";
            // 
            // _Label_InetMsgText
            // 
            this._Label_InetMsgText.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this._Label_InetMsgText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this._Label_InetMsgText, "_Label_InetMsgText");
            this._Label_InetMsgText.ForeColor = System.Drawing.Color.FromArgb(218, 0, 70);
            this._Label_InetMsgText.Name = "_Label_InetMsgText";
            // 
            // _Panel_ProxySetting
            // 
            this._Panel_ProxySetting.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this._Panel_ProxySetting.Controls.Add(this._Panel_TLSVersion);
            this._Panel_ProxySetting.Controls.Add(this._Label_TLSVersion);
            this._Panel_ProxySetting.Controls.Add(this._Label_ProxyServer);
            this._Panel_ProxySetting.Controls.Add(this._Panel_Authentication);
            this._Panel_ProxySetting.Controls.Add(this._Label_Authentication);
            this._Panel_ProxySetting.Controls.Add(this._LinkLabel_ProxyPassword);
            this._Panel_ProxySetting.Controls.Add(this._LinkLabel_ProxyUserId);
            this._Panel_ProxySetting.Controls.Add(this._Label_ProxyPasswordMsg);
            this._Panel_ProxySetting.Controls.Add(this._Label_ProxyUserIdMsg);
            this._Panel_ProxySetting.Controls.Add(this._Panel_ProxyType);
            resources.ApplyResources(this._Panel_ProxySetting, "_Panel_ProxySetting");
            this._Panel_ProxySetting.Name = "_Panel_ProxySetting";
            // 
            // _Panel_TLSVersion
            // 
            this._Panel_TLSVersion.Controls.Add(this._RadioButton_TLSVersion_Automatic);
            this._Panel_TLSVersion.Controls.Add(this._RadioButton_TLSVersion_1_2);
            resources.ApplyResources(this._Panel_TLSVersion, "_Panel_TLSVersion");
            this._Panel_TLSVersion.Name = "_Panel_TLSVersion";
            // 
            // _RadioButton_TLSVersion_Automatic
            // 
            resources.ApplyResources(this._RadioButton_TLSVersion_Automatic, "_RadioButton_TLSVersion_Automatic");
            this._RadioButton_TLSVersion_Automatic.Name = "_RadioButton_TLSVersion_Automatic";
            this._RadioButton_TLSVersion_Automatic.TabStop = true;
            this._RadioButton_TLSVersion_Automatic.UseVisualStyleBackColor = true;
            this._RadioButton_TLSVersion_Automatic.CheckedChanged += new System.EventHandler(this._RadioButton_TLSVersion_CheckedChanged);
            // 
            // _RadioButton_TLSVersion_1_2
            // 
            resources.ApplyResources(this._RadioButton_TLSVersion_1_2, "_RadioButton_TLSVersion_1_2");
            this._RadioButton_TLSVersion_1_2.Name = "_RadioButton_TLSVersion_1_2";
            this._RadioButton_TLSVersion_1_2.TabStop = true;
            this._RadioButton_TLSVersion_1_2.UseVisualStyleBackColor = true;
            // 
            // _Label_TLSVersion
            // 
            resources.ApplyResources(this._Label_TLSVersion, "_Label_TLSVersion");
            this._Label_TLSVersion.BackColor = System.Drawing.Color.Transparent;
            this._Label_TLSVersion.ForeColor = System.Drawing.Color.Black;
            this._Label_TLSVersion.Name = "_Label_TLSVersion";
            // 
            // _Label_ProxyServer
            // 
            resources.ApplyResources(this._Label_ProxyServer, "_Label_ProxyServer");
            this._Label_ProxyServer.BackColor = System.Drawing.Color.Transparent;
            this._Label_ProxyServer.ForeColor = System.Drawing.Color.Black;
            this._Label_ProxyServer.Name = "_Label_ProxyServer";
            // 
            // _Panel_Authentication
            // 
            this._Panel_Authentication.Controls.Add(this._RadioBtn_AutoSetting);
            this._Panel_Authentication.Controls.Add(this._RadioBtn_ManualSetting);
            resources.ApplyResources(this._Panel_Authentication, "_Panel_Authentication");
            this._Panel_Authentication.Name = "_Panel_Authentication";
            // 
            // _RadioBtn_AutoSetting
            // 
            resources.ApplyResources(this._RadioBtn_AutoSetting, "_RadioBtn_AutoSetting");
            this._RadioBtn_AutoSetting.Name = "_RadioBtn_AutoSetting";
            this._RadioBtn_AutoSetting.TabStop = true;
            this._RadioBtn_AutoSetting.UseVisualStyleBackColor = true;
            this._RadioBtn_AutoSetting.CheckedChanged += new System.EventHandler(this._RadioBtn_AutoSetting_CheckedChanged);
            // 
            // _RadioBtn_ManualSetting
            // 
            resources.ApplyResources(this._RadioBtn_ManualSetting, "_RadioBtn_ManualSetting");
            this._RadioBtn_ManualSetting.Name = "_RadioBtn_ManualSetting";
            this._RadioBtn_ManualSetting.TabStop = true;
            this._RadioBtn_ManualSetting.UseVisualStyleBackColor = true;
            // 
            // _Label_Authentication
            // 
            resources.ApplyResources(this._Label_Authentication, "_Label_Authentication");
            this._Label_Authentication.BackColor = System.Drawing.Color.Transparent;
            this._Label_Authentication.ForeColor = System.Drawing.Color.Black;
            this._Label_Authentication.Name = "_Label_Authentication";
            // 
            // _LinkLabel_ProxyPassword
            // 
            this._LinkLabel_ProxyPassword.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            resources.ApplyResources(this._LinkLabel_ProxyPassword, "_LinkLabel_ProxyPassword");
            this._LinkLabel_ProxyPassword.Name = "_LinkLabel_ProxyPassword";
            this._LinkLabel_ProxyPassword.TextChanged += new System.EventHandler(this._LinkLabel_ProxyPassword_Changed);
            // 
            // _LinkLabel_ProxyUserId
            // 
            this._LinkLabel_ProxyUserId.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            resources.ApplyResources(this._LinkLabel_ProxyUserId, "_LinkLabel_ProxyUserId");
            this._LinkLabel_ProxyUserId.Name = "_LinkLabel_ProxyUserId";
            this._LinkLabel_ProxyUserId.TextChanged += new System.EventHandler(this._LinkLabel_ProxyUserId_Changed);
            // 
            // _Label_ProxyPasswordMsg
            // 
            resources.ApplyResources(this._Label_ProxyPasswordMsg, "_Label_ProxyPasswordMsg");
            this._Label_ProxyPasswordMsg.BackColor = System.Drawing.Color.Transparent;
            this._Label_ProxyPasswordMsg.ForeColor = System.Drawing.Color.Black;
            this._Label_ProxyPasswordMsg.Name = "_Label_ProxyPasswordMsg";
            // 
            // _Label_ProxyUserIdMsg
            // 
            resources.ApplyResources(this._Label_ProxyUserIdMsg, "_Label_ProxyUserIdMsg");
            this._Label_ProxyUserIdMsg.BackColor = System.Drawing.Color.Transparent;
            this._Label_ProxyUserIdMsg.ForeColor = System.Drawing.Color.Black;
            this._Label_ProxyUserIdMsg.Name = "_Label_ProxyUserIdMsg";
            // 
            // _Panel_ProxyType
            // 
            this._Panel_ProxyType.Controls.Add(this._RadioButton_ProxyUseHttps);
            this._Panel_ProxyType.Controls.Add(this._Label_ProxyAddrMsg);
            this._Panel_ProxyType.Controls.Add(this._RadioBtn_NoProxy);
            this._Panel_ProxyType.Controls.Add(this._RadioButton_ProxyUseHttp);
            this._Panel_ProxyType.Controls.Add(this._LinkLabel_ProxyPort);
            this._Panel_ProxyType.Controls.Add(this._LinkLabel_ProxyAddress);
            this._Panel_ProxyType.Controls.Add(this._Label_ProxyPortMsg);
            resources.ApplyResources(this._Panel_ProxyType, "_Panel_ProxyType");
            this._Panel_ProxyType.Name = "_Panel_ProxyType";
            // 
            // _RadioButton_ProxyUseHttps
            // 
            resources.ApplyResources(this._RadioButton_ProxyUseHttps, "_RadioButton_ProxyUseHttps");
            this._RadioButton_ProxyUseHttps.Name = "_RadioButton_ProxyUseHttps";
            this._RadioButton_ProxyUseHttps.TabStop = true;
            this._RadioButton_ProxyUseHttps.UseVisualStyleBackColor = true;
            this._RadioButton_ProxyUseHttps.CheckedChanged += new System.EventHandler(this._RadioBtn_UseProxyUrl_CheckedChanged);
            // 
            // _Label_ProxyAddrMsg
            // 
            resources.ApplyResources(this._Label_ProxyAddrMsg, "_Label_ProxyAddrMsg");
            this._Label_ProxyAddrMsg.BackColor = System.Drawing.Color.Transparent;
            this._Label_ProxyAddrMsg.ForeColor = System.Drawing.Color.Black;
            this._Label_ProxyAddrMsg.Name = "_Label_ProxyAddrMsg";
            // 
            // _RadioBtn_NoProxy
            // 
            resources.ApplyResources(this._RadioBtn_NoProxy, "_RadioBtn_NoProxy");
            this._RadioBtn_NoProxy.Name = "_RadioBtn_NoProxy";
            this._RadioBtn_NoProxy.TabStop = true;
            this._RadioBtn_NoProxy.UseVisualStyleBackColor = true;
            this._RadioBtn_NoProxy.CheckedChanged += new System.EventHandler(this._RadioBtn_NoProxy_CheckedChanged);
            // 
            // _RadioButton_ProxyUseHttp
            // 
            resources.ApplyResources(this._RadioButton_ProxyUseHttp, "_RadioButton_ProxyUseHttp");
            this._RadioButton_ProxyUseHttp.Name = "_RadioButton_ProxyUseHttp";
            this._RadioButton_ProxyUseHttp.TabStop = true;
            this._RadioButton_ProxyUseHttp.UseVisualStyleBackColor = true;
            this._RadioButton_ProxyUseHttp.CheckedChanged += new System.EventHandler(this._RadioButton_ProxyUseHttp_CheckedChanged);
            // 
            // _LinkLabel_ProxyPort
            // 
            this._LinkLabel_ProxyPort.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            resources.ApplyResources(this._LinkLabel_ProxyPort, "_LinkLabel_ProxyPort");
            this._LinkLabel_ProxyPort.Name = "_LinkLabel_ProxyPort";
            this._LinkLabel_ProxyPort.TextChanged += new System.EventHandler(this._LinkLabel_ProxyPort_Changed);
            // 
            // _LinkLabel_ProxyAddress
            // 
            this._LinkLabel_ProxyAddress.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            resources.ApplyResources(this._LinkLabel_ProxyAddress, "_LinkLabel_ProxyAddress");
            this._LinkLabel_ProxyAddress.Name = "_LinkLabel_ProxyAddress";
            this._LinkLabel_ProxyAddress.TextChanged += new System.EventHandler(this._LinkLabel_ProxyAddress_Changed);
            // 
            // _Label_ProxyPortMsg
            // 
            resources.ApplyResources(this._Label_ProxyPortMsg, "_Label_ProxyPortMsg");
            this._Label_ProxyPortMsg.BackColor = System.Drawing.Color.Transparent;
            this._Label_ProxyPortMsg.ForeColor = System.Drawing.Color.Black;
            this._Label_ProxyPortMsg.Name = "_Label_ProxyPortMsg";
            // 
            // _TitleView_Main
            // 
            resources.ApplyResources(this._TitleView_Main, "_TitleView_Main");
            this._TitleView_Main.BackColor = System.Drawing.Color.Transparent;
            this._TitleView_Main.ForeColor = System.Drawing.Color.FromArgb(0, 70, 135);
            this._TitleView_Main.Name = "_TitleView_Main";
            // 
            // _Panel_Header
            // 
            this._Panel_Header.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this._Panel_Header, "_Panel_Header");
            this._Panel_Header.Name = "_Panel_Header";
            // 
            // VwAdminInternetOptions
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._Panel_Header);
            this.Controls.Add(this._LinkLabel_Apply);
            this.Controls.Add(this._Label_Description);
            this.Controls.Add(this._Label_InetMsgText);
            this.Controls.Add(this._Panel_ProxySetting);
            this.Controls.Add(this._TitleView_Main);
            this.Name = "VwAdminInternetOptions";
            this.SizeChanged += new System.EventHandler(this.VwAdminInternetOptions_SizeChanged);
            this.VisibleChanged += new System.EventHandler(this.VwAdminInternetOptions_VisibleChanged);
            this._Panel_ProxySetting.ResumeLayout(false);
            this._Panel_ProxySetting.PerformLayout();
            this._Panel_TLSVersion.ResumeLayout(false);
            this._Panel_TLSVersion.PerformLayout();
            this._Panel_Authentication.ResumeLayout(false);
            this._Panel_Authentication.PerformLayout();
            this._Panel_ProxyType.ResumeLayout(false);
            this._Panel_ProxyType.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
