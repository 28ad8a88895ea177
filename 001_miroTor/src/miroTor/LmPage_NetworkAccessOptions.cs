/*
 * A settings page that edits a working copy of the stored server configuration and writes it back
 * through the application state. The text boxes, the checkbox and the combo box copy their values
 * into that copy, and every change runs UpdateState. UpdateState compares the copy with the stored
 * configuration, shows a validation message, enables or disables saving and lays the controls out
 * again. SaveSettings is reached from the save button, the link label or CanSwitch, and reloads
 * the copy afterwards. Showing the page also reloads the copy, so unsaved edits are lost when the
 * page is hidden and shown again.
 */
using BorderlessPanels;
using CheckBoxes;
using Fleet.Endpoints;
using Labels;
using Launcher;
using AccessModes;
using ResourceStrings;
using Startup;
using StyledLinks;
using System;
using System.Windows.Forms;
using TextBoxes;

namespace miroTor
{
    public class LmPage_NetworkAccessOptions : LmPage
    {
        /// <summary>
        /// Working copy edited by the controls. It is only written to the stored configuration by
        /// SaveSettings.
        /// </summary>
        private NetworkEndpoint m_endpoint = null;
        /// <summary>
        /// True while the working copy differs from the stored configuration. It is set by
        /// UpdateState and cleared at the end of each constructor.
        /// </summary>
        private bool m_changed = false;
        private System.ComponentModel.IContainer components = null;
        private StyledTextBox tbServerUser;
        private StyledLabel labelServerUser;
        private TransparentCheckBox cbUsePassWordFile;
        private StyledTextBox tbServerPassword;
        private StyledLabel labelServerPassword;
        private BorderlessPanel m_PanelMain;
        private UserControl_MessageText MessageLabel1;
        private System.Windows.Forms.Label label_BNAaddress;
        private HyperlinkLabel tbLinkIPv6;
        private System.Windows.Forms.Button ButtonSave;
        private System.Windows.Forms.Button ButtonCancel;
        private StyledLabel labelInfo;
        private System.Windows.Forms.ComboBox cbConnectionIndicator;
        private StyledLabel labelConnectionIndicator;

        internal LmPage_NetworkAccessOptions()
        {
            AppBootstrap.Initialize();

            Visible = false;
            m_endpoint = new NetworkEndpoint(Startup2.GetLogger(), Startup2.GetConfigProvider());
            // Dieser Aufruf ist für den Designer erforderlich.
            InitializeComponent();

            MessageLabel1.Visible = false;
            MessageLabel1.yq07Okewen((byte)1);
            MessageLabel1.SetMessage("");

            ButtonSave.Visible = false;
            ButtonCancel.Visible = false;
            tbLinkIPv6.Visible = true;

            // Replaces the endpoint created before InitializeComponent with one built from the
            // current server configuration. Null strings become empty so that the Label.Equals
            // calls and the text box assignments below never see null.
            m_endpoint = new NetworkEndpoint(Startup2.GetLogger(), Startup2.GetAppState().GetServerConfig(), Startup2.GetConfigProvider());
            if (m_endpoint.HostName == null) m_endpoint.HostName = "";
            if (m_endpoint.Label == null) m_endpoint.Label = "";
            if (m_endpoint.Address == null) m_endpoint.Address = "";

            AdditionalInitializeComponent();
            UpdateState();

            // Clears whatever UpdateState just set, so a freshly built page does not count as
            // edited.
            m_changed = false;
        }

        internal LmPage_NetworkAccessOptions(bool _Ok)
        {
            AppBootstrap.Initialize();

            Visible = false;
            m_endpoint = new NetworkEndpoint(Startup2.GetLogger(), Startup2.GetConfigProvider());
            // Dieser Aufruf ist für den Designer erforderlich.
            InitializeComponent();

            MessageLabel1.Visible = false;
            MessageLabel1.yq07Okewen((byte)1);
            MessageLabel1.SetMessage("");

            // _Ok picks the layout: either the Save and Cancel buttons are shown, or the link
            // label is shown, never both.
            ButtonSave.Visible = _Ok;
            ButtonCancel.Visible = _Ok;
            tbLinkIPv6.Visible = !_Ok;

            m_endpoint = new NetworkEndpoint(Startup2.GetLogger(), Startup2.GetAppState().GetServerConfig(), Startup2.GetConfigProvider());
            if (m_endpoint.HostName == null) m_endpoint.HostName = "";
            if (m_endpoint.Label == null) m_endpoint.Label = "";
            if (m_endpoint.Address == null) m_endpoint.Address = "";

            m_changed = false;
        }

        /// <summary>
        /// Decides whether the page may be left. With unsaved changes, a valid edit (link style
        /// enabled) is saved without asking. An invalid edit raises a dialog; OK keeps the user on
        /// the page, and any other answer leaves it without saving.
        /// </summary>
        internal override bool CanSwitch()
        {
            bool result = true;

            if (m_changed == true)
            {
                if (tbLinkIPv6.IsStyleEnabled == true)
                {
                    SaveSettings();
                }
                else
                {
                    SelectOkCancelDialog dl = new SelectOkCancelDialog(Properties.Resources.ErrMsg_DataCannotSaved);
                    result = dl.ShowDialog(this) == DialogResult.OK ? false : true;
                }
            }

            return result;
        }


        /// <summary>
        /// Pushes the working copy into the controls and applies theme colours and font. Assigning
        /// Text or Checked raises the change handlers wired in InitializeComponent, which write the
        /// same values back and call UpdateState.
        /// </summary>
        public void AdditionalInitializeComponent()
        {
            tbServerUser.Text = m_endpoint.HostName;
            tbServerPassword.Text = m_endpoint.Address;
            if (m_endpoint.Label.Equals(StringTable.Cjvtf0fWIq(21840)))
            {
                cbUsePassWordFile.Checked = true;
            }
            else
            {
                cbUsePassWordFile.Checked = false;
            }

            label_BNAaddress.ForeColor = Startup2.GetAppState().GetThemeSettings().GetTextColor();
            label_BNAaddress.Text = Properties.Resources.VwText_DocAdminLocal5;
            MessageLabel1.BackColor = Startup2.GetAppState().GetThemeSettings().GetCardColor();
            label_BNAaddress.Font = Startup2.GetAppState().GetThemeSettings().GetBodyFont();

            if (m_endpoint.Enabled == AccessMode.BNA_TCPIP)
            {
                cbConnectionIndicator.SelectedItem = StringTable.Cjvtf0fWIq(29498);
            }
            else
            {
                cbConnectionIndicator.SelectedItem = StringTable.Cjvtf0fWIq(29510);
            }
        }

        /// <summary>
        /// Positions the controls from the theme border. With border 5, the panel sits at left 10
        /// with width ClientSize.Width - 20, leaving a margin of 10 on each side.
        /// </summary>
        public void DoPositionControls()
        {
            int border = Startup2.GetAppState().GetThemeSettings().hpHhrywbBy;

            m_PanelMain.Left = 2 * border;
            m_PanelMain.Top = 8;
            m_PanelMain.Width = ClientSize.Width - 4 * border;

            tbLinkIPv6.Top = m_PanelMain.Bottom + 12;
            tbLinkIPv6.Left = m_PanelMain.Right - tbLinkIPv6.Width;

            // With the buttons shown, the message stops before Cancel. With border 5 and Cancel at
            // left 300, its width is 280 and its right edge is at 290.
            if (ButtonCancel.Visible == true)
            {
                MessageLabel1.Left = 2 * border;
                MessageLabel1.Width = ButtonCancel.Left - 4 * border;
                MessageLabel1.Top = ClientSize.Height - MessageLabel1.Height - border;
            }
            else
            {
                MessageLabel1.Left = 2 * border;
                MessageLabel1.Width = ClientSize.Width - 4 * border;
                MessageLabel1.Top = ClientSize.Height - MessageLabel1.Height - border;
            }

            if (tbLinkIPv6.Visible == true)
            {
                label_BNAaddress.Top = tbLinkIPv6.Bottom + 32;
            }
            else
            {
                label_BNAaddress.Top = m_PanelMain.Bottom + border;
            }

            label_BNAaddress.Left = 2 * border;
            // Lets the label fill the height between its own top and 8 pixels above the message
            // label.
            label_BNAaddress.MaximumSize = new System.Drawing.Size(m_PanelMain.Width, MessageLabel1.Top - 8 - label_BNAaddress.Top);
            label_BNAaddress.Height = label_BNAaddress.MaximumSize.Height;
            label_BNAaddress.Width = label_BNAaddress.MaximumSize.Width;
        }

        private void LmPage_ClientSizeChanged(object e, EventArgs o)
        {
            DoPositionControls();
        }

        /// <summary>
        /// Maps the checkbox onto one of two Label values. Only the checked value makes UpdateState
        /// demand a valid address.
        /// </summary>
        private void cbUsePassWordFile_CheckedChanged(object e, EventArgs o)
        {
            if (cbUsePassWordFile.Checked == true)
                m_endpoint.Label = StringTable.Cjvtf0fWIq(21840);
            else
                m_endpoint.Label = StringTable.Cjvtf0fWIq(21834);

            UpdateState();
        }

        private void tbServerUser_TextChanged(object e, EventArgs o)
        {
            m_endpoint.HostName = tbServerUser.Text;
            UpdateState();
        }

        private void tbServerPassword_TextChanged(object e, EventArgs o)
        {
            m_endpoint.Address = tbServerPassword.Text;
            UpdateState();
        }

        private void tbLinkIPv6_LinkClicked(object e, LinkLabelLinkClickedEventArgs o)
        {
            if (tbLinkIPv6.IsStyleEnabled)
            {
                SaveSettings();
            }
        }

        /// <summary>
        /// Stores the copy and then reloads it from the stored configuration. UpdateState then
        /// finds no difference, clears m_changed and disables saving.
        /// </summary>
        private void SaveSettings()
        {
            Startup2.GetAppState().SaveServerConfig(m_endpoint);
            m_endpoint.CopyFrom(Startup2.GetAppState().GetServerConfig());
            AdditionalInitializeComponent();
            UpdateState();
        }

        /// <summary>
        /// flagOk becomes true only when the copy differs from the stored configuration and, if
        /// Label has the checked value, IsAddressValid passes. An unchanged copy disables both the
        /// link and the Save button.
        /// </summary>
        private void UpdateState()
        {
            bool flagOk = false;

            if (m_endpoint.IsSameAs(Startup2.GetAppState().GetServerConfig()) == false)
            {
                m_changed = true;
                if (m_endpoint.Label.Equals(StringTable.Cjvtf0fWIq(21840)))
                {
                    if (m_endpoint.IsAddressValid() == false)
                    {
                        flagOk = false;
                        MessageLabel1.Visible = true;
                        MessageLabel1.SetMessage(Properties.Resources.MsgText_MissServerPort);
                    }
                    else
                    {
                        flagOk = true;
                        MessageLabel1.Visible = false;
                        MessageLabel1.SetMessage("");
                    }
                }
                else
                {
                    flagOk = true;
                    MessageLabel1.Visible = false;
                    MessageLabel1.SetMessage("");
                }
            }
            else
            {
                m_changed = false;
                flagOk = false;
                MessageLabel1.Visible = false;
                MessageLabel1.SetMessage("");
            }

            // The link's enabled style serves as the "can save" flag that CanSwitch and the link
            // click test.
            tbLinkIPv6.SetStyleEnabled(flagOk);
            ButtonSave.Enabled = flagOk;

            DoPositionControls();
        }

        /// <summary>
        /// Reloads the copy each time the page becomes visible, so it matches the stored
        /// configuration.
        /// </summary>
        private void LmPage_VisibleChanged(object e, EventArgs o)
        {
            if (Visible == true)
            {
                m_endpoint.CopyFrom(Startup2.GetAppState().GetServerConfig());
                AdditionalInitializeComponent();
                UpdateState();
            }
        }

        private void ButtonSave_Click(object e, EventArgs o)
        {
            SaveSettings();
        }

        /// <summary>
        /// Compares the selected item's text with the string stored for BNA_TCPIP. Any other item
        /// selects XFS4Client.
        /// </summary>
        private void cbConnectionIndicator_SelectedIndexChanged(object e, EventArgs o)
        {
            if (cbConnectionIndicator.SelectedItem.ToString() == StringTable.Cjvtf0fWIq(29498))
            {
                m_endpoint.Enabled = AccessMode.BNA_TCPIP;
            }
            else
            {
                m_endpoint.Enabled = AccessMode.XFS4Client;
            }
            UpdateState();
        }

        private void LmPage_Load(object e, EventArgs o)
        {
            AdditionalInitializeComponent();
            UpdateState();
            // The handler is attached only after the initial selection has been made above. That
            // earlier selection therefore does not write back into the copy or call UpdateState.
            cbConnectionIndicator.SelectedIndexChanged += new EventHandler(cbConnectionIndicator_SelectedIndexChanged);
        }

        /// <summary>
        /// Releases the component container when disposing, then lets the base class dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, applies localized resources under names taken from StringTable,
        /// and wires the event handlers. Layout stays suspended until every control has been added.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LmPage_NetworkAccessOptions));
            ButtonSave = new System.Windows.Forms.Button();
            label_BNAaddress = new System.Windows.Forms.Label();
            tbLinkIPv6 = new HyperlinkLabel();
            MessageLabel1 = new UserControl_MessageText();
            m_PanelMain = new BorderlessPanel();
            cbConnectionIndicator = new System.Windows.Forms.ComboBox();
            labelConnectionIndicator = new StyledLabel();
            labelInfo = new StyledLabel();
            tbServerPassword = new StyledTextBox();
            labelServerPassword = new StyledLabel();
            labelServerUser = new StyledLabel();
            tbServerUser = new StyledTextBox();
            cbUsePassWordFile = new TransparentCheckBox();
            ButtonCancel = new System.Windows.Forms.Button();
            m_PanelMain.SuspendLayout();
            SuspendLayout();
            //
            // ButtonSave
            //
            resources.ApplyResources(ButtonSave, StringTable.Cjvtf0fWIq(29522));
            ButtonSave.DialogResult = DialogResult.OK;
            ButtonSave.ImageKey = Properties.Resources.String3;
            ButtonSave.Name = StringTable.Cjvtf0fWIq(29522);
            ButtonSave.UseVisualStyleBackColor = true;
            ButtonSave.Click += new EventHandler(ButtonSave_Click);
            //
            // label_BNAaddress
            //
            label_BNAaddress.AutoEllipsis = true;
            resources.ApplyResources(label_BNAaddress, StringTable.Cjvtf0fWIq(29540));
            label_BNAaddress.BackColor = System.Drawing.Color.Transparent;
            label_BNAaddress.ImageKey = Properties.Resources.String3;
            label_BNAaddress.Name = StringTable.Cjvtf0fWIq(29540);
            label_BNAaddress.UseMnemonic = false;
            //
            // tbLinkIPv6
            //
            tbLinkIPv6.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 106, 202);
            resources.ApplyResources(tbLinkIPv6, StringTable.Cjvtf0fWIq(29588));
            tbLinkIPv6.BackColor = System.Drawing.Color.Transparent;
            tbLinkIPv6.DisabledLinkColor = System.Drawing.Color.FromArgb(160, 160, 160);
            tbLinkIPv6.ImageKey = Properties.Resources.String3;
            tbLinkIPv6.LinkBehavior = LinkBehavior.HoverUnderline;
            tbLinkIPv6.LinkColor = System.Drawing.Color.FromArgb(0, 106, 202);
            tbLinkIPv6.Name = StringTable.Cjvtf0fWIq(29588);
            tbLinkIPv6.TabStop = true;
            tbLinkIPv6.LinkClicked += new LinkLabelLinkClickedEventHandler(tbLinkIPv6_LinkClicked);
            //
            // MessageLabel1
            //
            MessageLabel1.BackColor = System.Drawing.Color.FromArgb(255, 234, 170);
            MessageLabel1.BorderStyle = BorderStyle.FixedSingle;
            resources.ApplyResources(MessageLabel1, StringTable.Cjvtf0fWIq(29352));
            MessageLabel1.Name = StringTable.Cjvtf0fWIq(29352);
            //
            // m_PanelMain
            //
            m_PanelMain.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            m_PanelMain.Controls.Add(cbConnectionIndicator);
            m_PanelMain.Controls.Add(labelConnectionIndicator);
            m_PanelMain.Controls.Add(labelInfo);
            m_PanelMain.Controls.Add(tbServerPassword);
            m_PanelMain.Controls.Add(labelServerPassword);
            m_PanelMain.Controls.Add(labelServerUser);
            m_PanelMain.Controls.Add(tbServerUser);
            m_PanelMain.Controls.Add(cbUsePassWordFile);
            resources.ApplyResources(m_PanelMain, StringTable.Cjvtf0fWIq(29622));
            m_PanelMain.Name = StringTable.Cjvtf0fWIq(29622);
            //
            // cbConnectionIndicator
            //
            cbConnectionIndicator.DropDownStyle = ComboBoxStyle.DropDownList;
            cbConnectionIndicator.FormattingEnabled = true;
            cbConnectionIndicator.Items.AddRange(new object[] {
                resources.GetString(StringTable.Cjvtf0fWIq(29646)),
                resources.GetString(StringTable.Cjvtf0fWIq(29696))});
            resources.ApplyResources(cbConnectionIndicator, StringTable.Cjvtf0fWIq(29748));
            cbConnectionIndicator.Name = StringTable.Cjvtf0fWIq(29748);
            //
            // labelConnectionIndicator
            //
            resources.ApplyResources(labelConnectionIndicator, StringTable.Cjvtf0fWIq(29786));
            labelConnectionIndicator.BackColor = System.Drawing.Color.Transparent;
            labelConnectionIndicator.ForeColor = System.Drawing.Color.Black;
            labelConnectionIndicator.Name = StringTable.Cjvtf0fWIq(29786);
            //
            // labelInfo
            //
            resources.ApplyResources(labelInfo, StringTable.Cjvtf0fWIq(29806));
            labelInfo.BackColor = System.Drawing.Color.Transparent;
            labelInfo.ForeColor = System.Drawing.Color.Black;
            labelInfo.ImageKey = Properties.Resources.String3;
            labelInfo.Name = StringTable.Cjvtf0fWIq(29806);
            //
            // tbServerPassword
            //
            tbServerPassword.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            resources.ApplyResources(tbServerPassword, StringTable.Cjvtf0fWIq(29822));
            tbServerPassword.Name = StringTable.Cjvtf0fWIq(29822);
            tbServerPassword.TextChanged += new EventHandler(tbServerPassword_TextChanged);
            //
            // labelServerPassword
            //
            resources.ApplyResources(labelServerPassword, StringTable.Cjvtf0fWIq(29854));
            labelServerPassword.BackColor = System.Drawing.Color.Transparent;
            labelServerPassword.ForeColor = System.Drawing.Color.Black;
            labelServerPassword.ImageKey = Properties.Resources.String3;
            labelServerPassword.Name = StringTable.Cjvtf0fWIq(29854);
            //
            // labelServerUser
            //
            resources.ApplyResources(labelServerUser, StringTable.Cjvtf0fWIq(28756));
            labelServerUser.BackColor = System.Drawing.Color.Transparent;
            labelServerUser.ForeColor = System.Drawing.Color.Black;
            labelServerUser.ImageKey = Properties.Resources.String3;
            labelServerUser.Name = StringTable.Cjvtf0fWIq(28756);
            //
            // tbServerUser
            //
            tbServerUser.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            resources.ApplyResources(tbServerUser, StringTable.Cjvtf0fWIq(29870));
            tbServerUser.Name = StringTable.Cjvtf0fWIq(29870);
            tbServerUser.TextChanged += new EventHandler(tbServerUser_TextChanged);
            //
            // cbUsePassWordFile
            //
            resources.ApplyResources(cbUsePassWordFile, StringTable.Cjvtf0fWIq(29912));
            cbUsePassWordFile.BackColor = System.Drawing.Color.Transparent;
            cbUsePassWordFile.ImageKey = Properties.Resources.String3;
            cbUsePassWordFile.Name = StringTable.Cjvtf0fWIq(29912);
            cbUsePassWordFile.UseVisualStyleBackColor = false;
            cbUsePassWordFile.CheckedChanged += new EventHandler(cbUsePassWordFile_CheckedChanged);
            //
            // ButtonCancel
            //
            resources.ApplyResources(ButtonCancel, StringTable.Cjvtf0fWIq(29962));
            ButtonCancel.DialogResult = DialogResult.Cancel;
            ButtonCancel.ImageKey = Properties.Resources.String3;
            ButtonCancel.Name = StringTable.Cjvtf0fWIq(29962);
            ButtonCancel.UseVisualStyleBackColor = true;
            //
            // LmPage_NetworkAccessOptions
            //
            resources.ApplyResources(this, StringTable.Cjvtf0fWIq(24858));
            BackColor = System.Drawing.Color.Transparent;
            Controls.Add(ButtonCancel);
            Controls.Add(ButtonSave);
            Controls.Add(tbLinkIPv6);
            Controls.Add(label_BNAaddress);
            Controls.Add(MessageLabel1);
            Controls.Add(m_PanelMain);
            Name = StringTable.Cjvtf0fWIq(29988);
            Load += new EventHandler(LmPage_Load);
            ClientSizeChanged += new EventHandler(LmPage_ClientSizeChanged);
            VisibleChanged += new EventHandler(LmPage_VisibleChanged);
            m_PanelMain.ResumeLayout(false);
            m_PanelMain.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
