/*
 * Edits the network access settings: an access-mode drop-down, a host name, an address and a check
 * box, all mirrored into a working NetworkEndpoint copy. Each edit handler writes its control's
 * value into config and calls CheckInput. CheckInput compares the copy with the app state's stored
 * server config, sets hasChanges, and enables the save link only for a changed, valid copy.
 * Loading, showing and saving the view reload the copy from the stored config and refresh the
 * controls. CanSwitch either saves pending edits or asks before they are dropped.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using miroTor.Properties;
using Launcher;

namespace miroTor
{
    // ************************************************************************
    /// <summary>
    /// Administration: Netzwerk; Zugriff
    /// </summary>
    // ************************************************************************
    public class VwAdminNetworkAccessOptions : ViewBase
    {
        /// <summary>
        /// Working copy edited by the controls; only DoSave hands it to the app state.
        /// </summary>
        private Fleet.Endpoints.NetworkEndpoint config;
        /// <summary>
        /// Set by CheckInput while config differs from the stored server config; CanSwitch reads
        /// it.
        /// </summary>
        private bool hasChanges;

        private System.ComponentModel.IContainer components = null;

        internal VwAdminNetworkAccessOptions()
            : base(ViewBase.View.VwAdminNetworkAccessOptions)
        {
            base.Visible = false;
            config = new Fleet.Endpoints.NetworkEndpoint(Startup2.GetLogger(), Startup2.GetConfigProvider());

            InitializeComponent();
            messageText.Visible = false;
            messageText.yq07Okewen(1);
            messageText.SetMessage("");
            DoPositionControls();
            config = new Fleet.Endpoints.NetworkEndpoint(Startup2.GetLogger(), Startup2.GetAppState().GetServerConfig(), Startup2.GetConfigProvider());
            // Null fields become empty strings, so the Label.Equals calls in
            // AdditionalInitializeComponent and CheckInput never run on null.
            if (config.HostName == null)
                config.HostName = "";
            if (config.Label == null)
                config.Label = "";
            if (config.Address == null)
                config.Address = "";
            hasChanges = false;
        }

        internal override bool CanSwitch()
        {
            bool flag = true;

            if (hasChanges)
            {
                if (saveLink.IsStyleEnabled)
                {
                    DoSave();
                }
                else
                {
                    SelectOkCancelDialog dialog = new SelectOkCancelDialog(Resources.ErrMsg_DataCannotSaved);
                    // When the edits cannot be saved, OK in the dialog makes CanSwitch return
                    // false; any other result returns true.
                    flag = (dialog.ShowDialog(this) == DialogResult.OK ? false : true);
                }
            }
            return flag;
        }

        /// <summary>
        /// Pushes config into the controls and applies theme colours and fonts; setting the text
        /// boxes and the check box raises their change handlers, which write the same values back
        /// and rerun CheckInput.
        /// </summary>
        public void AdditionalInitializeComponent()
        {
            hostNameTextBox.Text = config.HostName;
            addressTextBox.Text = config.Address;

            if (config.Label.Equals("1"))
            {
                labelCheckBox.Checked = true;
            }
            else
            {
                labelCheckBox.Checked = false;
            }

            descriptionLabel.ForeColor = Startup2.GetAppState().GetThemeSettings().GetTextColor();
            descriptionLabel.Text = Resources.VwText_DocAdminLocal5;
            messageText.BackColor = Startup2.GetAppState().GetThemeSettings().GetCardColor();
            descriptionLabel.Font = Startup2.GetAppState().GetThemeSettings().GetBodyFont();

            if (config.Enabled == AccessModes.AccessMode.Enable)
            {
                accessModeComboBox.SelectedItem = "Aktiviert";
            }
            else
            {
                accessModeComboBox.SelectedItem = "Deaktiviert";
            }
        }

        public void DoPositionControls()
        {
            // Places controls top to bottom: the options panel at tab height, the save link 12
            // below it, the message box pinned to the bottom margin, and the description label
            // filling the space between.
            int num = Startup2.GetAppState().GetThemeSettings().hpHhrywbBy;

            headlineLabel.Left = base.ClientSize.Width / 2 - headlineLabel.Size.Width / 2;
            headlineLabel.Top = num;

            optionsPanel.Left = num;
            optionsPanel.Top = Startup2.GetAppState().GetThemeSettings().GetTabHeight();
            optionsPanel.Width = base.ClientSize.Width - num;

            saveLink.Top = optionsPanel.Bottom + 12;
            saveLink.Left = optionsPanel.Right - saveLink.Width;

            messageText.Left = 2 * num;
            messageText.Width = base.ClientSize.Width - 4 * num;
            messageText.Top = base.ClientSize.Height - messageText.Height - num;

            descriptionLabel.Top = saveLink.Bottom + 32;
            descriptionLabel.Left = 2 * num;
            // Example: a client area of 800x600, a margin of 10 and a message height of 40 put
            // messageText.Top at 550; with saveLink.Bottom at 200 the label starts at 232 and may
            // grow to 760 by 310 before AutoEllipsis cuts it.
            descriptionLabel.MaximumSize = new Size(base.ClientSize.Width - 4 * num, messageText.Top - 8 - descriptionLabel.Top);
        }

        private void VwAdminNetworkAccessOptions_ClientSizeChanged(System.Object sender, System.EventArgs e)
        {
            DoPositionControls();
        }

        private void labelCheckBox_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            // The check box is stored as the string "1" or "0"; CheckInput treats "1" as requiring
            // a valid address.
            if (labelCheckBox.Checked)
                config.Label = "1";
            else
                config.Label = "0";

            CheckInput();
        }

        private void hostNameTextBox_TextChanged(System.Object sender, System.EventArgs e)
        {
            config.HostName = hostNameTextBox.Text;
            CheckInput();
        }

        private void addressTextBox_TextChanged(System.Object sender, System.EventArgs e)
        {
            config.Address = addressTextBox.Text;
            CheckInput();
        }

        private void saveLink_Click(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // Clicks take effect only while CheckInput has marked the link enabled.
            if (saveLink.IsStyleEnabled)
            {
                DoSave();
            }
        }

        private void DoSave()
        {
            // After saving, the copy is reloaded from the stored config and the controls are
            // refreshed, so CheckInput compares against what was actually stored.
            Startup2.GetAppState().SaveServerConfig(config);

            config.CopyFrom(Startup2.GetAppState().GetServerConfig());

            AdditionalInitializeComponent();
            CheckInput();
        }

        private void CheckInput()
        {
            bool flag = false;

            // Save is enabled only for a changed copy that, when Label is "1", also passes
            // IsAddressValid; otherwise the missing server/port message is shown. An unchanged
            // copy clears hasChanges and hides the message.
            if (!config.IsSameAs(Startup2.GetAppState().GetServerConfig()))
            {
                hasChanges = true;

                if (config.Label.Equals("1"))
                {
                    if (!config.IsAddressValid())
                    {
                        flag = false;
                        messageText.Visible = true;
                        messageText.SetMessage(Resources.MsgText_MissServerPort);
                    }
                    else
                    {
                        flag = true;
                        messageText.Visible = false;
                        messageText.SetMessage("");
                    }
                }
                else
                {
                    flag = true;
                    messageText.Visible = false;
                    messageText.SetMessage("");
                }
            }
            else
            {
                hasChanges = false;
                flag = false;
                messageText.Visible = false;
                messageText.SetMessage("");
            }
            saveLink.SetStyleEnabled(flag);
        }

        private void VwAdminNetworkAccessOptions_VisibleChanged(System.Object sender, System.EventArgs e)
        {
            // Each time the view becomes visible, the copy is overwritten from the stored config,
            // so input left from an earlier visit is not shown.
            if (base.Visible)
            {
                config.CopyFrom(Startup2.GetAppState().GetServerConfig());
                AdditionalInitializeComponent();
                CheckInput();
            }
        }

        private void accessModeComboBox_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            // Only the item "Aktiviert" maps to Enable; any other selection maps to Disable.
            if (accessModeComboBox.SelectedItem.ToString() == "Aktiviert")
            {
                config.Enabled = AccessModes.AccessMode.Enable;
            }
            else
            {
                config.Enabled = AccessModes.AccessMode.Disable;
            }

            CheckInput();
        }

        private void VwAdminNetworkAccessOptions_Load(System.Object sender, System.EventArgs e)
        {
            AdditionalInitializeComponent();
            CheckInput();

            // Subscribed after the first fill, so setting the initial item does not run the
            // handler; later refills from VisibleChanged and DoSave do run it.
            accessModeComboBox.SelectedIndexChanged += new System.EventHandler(this.accessModeComboBox_SelectedIndexChanged);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VwAdminNetworkAccessOptions));
            headlineLabel = new CenteredLabels.CenteredLabel();
            addressTextBox = new TextBoxes.StyledTextBox();
            addressLabel = new Labels.StyledLabel();
            hostNameTextBox = new TextBoxes.StyledTextBox();
            labelCheckBox = new CheckBoxes.TransparentCheckBox();
            hostNameLabel = new Labels.StyledLabel();
            optionsPanel = new BorderlessPanels.BorderlessPanel();
            accessModeComboBox = new System.Windows.Forms.ComboBox();
            accessModeLabel = new Labels.StyledLabel();
            infoLabel = new Labels.StyledLabel();
            messageText = new UserControl_MessageText();
            descriptionLabel = new System.Windows.Forms.Label();
            saveLink = new StyledLinks.HyperlinkLabel();
            optionsPanel.SuspendLayout();
            SuspendLayout();
            //
            // headlineLabel
            //
            resources.ApplyResources(headlineLabel, "Vt3S1Qqhv3");
            headlineLabel.BackColor = System.Drawing.Color.Transparent;
            headlineLabel.ForeColor = System.Drawing.Color.FromArgb((int)(((byte)(0))), (int)(((byte)(70))), (int)(((byte)(135))));
            headlineLabel.Name = "Vt3S1Qqhv3";
            //
            // addressTextBox
            //
            resources.ApplyResources(addressTextBox, "kOOVMTyUmq");
            addressTextBox.BackColor = System.Drawing.Color.FromArgb((int)(((byte)(255))), (int)(((byte)(255))), (int)(((byte)(255))));
            addressTextBox.Name = "kOOVMTyUmq";
            addressTextBox.TextChanged += this.addressTextBox_TextChanged;
            //
            // addressLabel
            //
            resources.ApplyResources(addressLabel, "NqtVk2sKJt");
            addressLabel.BackColor = System.Drawing.Color.Transparent;
            addressLabel.ForeColor = System.Drawing.Color.Black;
            addressLabel.Name = "NqtVk2sKJt";
            //
            // hostNameTextBox
            //
            resources.ApplyResources(hostNameTextBox, "FGFVV10bVu");
            hostNameTextBox.BackColor = System.Drawing.Color.FromArgb((int)(((byte)(255))), (int)(((byte)(255))), (int)(((byte)(255))));
            hostNameTextBox.Name = "FGFVV10bVu";
            hostNameTextBox.TextChanged += this.hostNameTextBox_TextChanged;
            //
            // labelCheckBox
            //
            resources.ApplyResources(labelCheckBox, "WiFVCnIOkW");
            labelCheckBox.BackColor = System.Drawing.Color.Transparent;
            labelCheckBox.Name = "WiFVCnIOkW";
            labelCheckBox.UseVisualStyleBackColor = false;
            labelCheckBox.CheckedChanged += this.labelCheckBox_CheckedChanged;
            //
            // hostNameLabel
            //
            resources.ApplyResources(hostNameLabel, "HuNVSa7PxI");
            hostNameLabel.BackColor = System.Drawing.Color.Transparent;
            hostNameLabel.ForeColor = System.Drawing.Color.Black;
            hostNameLabel.Name = "HuNVSa7PxI";
            //
            // optionsPanel
            //
            resources.ApplyResources(optionsPanel, "GOhVqH5CJl");
            optionsPanel.BackColor = System.Drawing.Color.FromArgb((int)(((byte)(240))), (int)(((byte)(240))), (int)(((byte)(240))));
            optionsPanel.Controls.Add(accessModeComboBox);
            optionsPanel.Controls.Add(accessModeLabel);
            optionsPanel.Controls.Add(infoLabel);
            optionsPanel.Controls.Add(addressTextBox);
            optionsPanel.Controls.Add(addressLabel);
            optionsPanel.Controls.Add(hostNameLabel);
            optionsPanel.Controls.Add(hostNameTextBox);
            optionsPanel.Controls.Add(labelCheckBox);
            optionsPanel.Name = "GOhVqH5CJl";
            //
            // accessModeComboBox
            //
            resources.ApplyResources(accessModeComboBox, "disVa7JlH0");
            accessModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            accessModeComboBox.FormattingEnabled = true;
            accessModeComboBox.Items.AddRange(new object[] {
            resources.GetString("disVa7JlH0.Items"),
            resources.GetString("disVa7JlH0.Items1")});
            accessModeComboBox.Name = "disVa7JlH0";
            //
            // accessModeLabel
            //
            resources.ApplyResources(accessModeLabel, "aP0VBQEJS0");
            accessModeLabel.BackColor = System.Drawing.Color.Transparent;
            accessModeLabel.ForeColor = System.Drawing.Color.Black;
            accessModeLabel.Name = "aP0VBQEJS0";
            //
            // infoLabel
            //
            resources.ApplyResources(infoLabel, "rQjVisgLfX");
            infoLabel.BackColor = System.Drawing.Color.Transparent;
            infoLabel.ForeColor = System.Drawing.Color.Black;
            infoLabel.ImageKey = global::miroTor.Properties.Resources.String3;
            infoLabel.Name = "rQjVisgLfX";
            //
            // messageText
            //
            resources.ApplyResources(messageText, "OL8VgEKfuh");
            messageText.BackColor = System.Drawing.Color.FromArgb((int)(((byte)(255))), (int)(((byte)(234))), (int)(((byte)(170))));
            messageText.BorderStyle = BorderStyle.FixedSingle;
            messageText.Name = "OL8VgEKfuh";
            //
            // descriptionLabel
            //
            resources.ApplyResources(descriptionLabel, "YI6VsG8mDG");
            descriptionLabel.AutoEllipsis = true;
            descriptionLabel.BackColor = System.Drawing.Color.Transparent;
            descriptionLabel.Name = "YI6VsG8mDG";
            descriptionLabel.UseMnemonic = false;
            //
            // saveLink
            //
            resources.ApplyResources(saveLink, "cyXV2uc5uP");
            saveLink.ActiveLinkColor = System.Drawing.Color.FromArgb((int)(((byte)(0))), (int)(((byte)(106))), (int)(((byte)(202))));
            saveLink.BackColor = System.Drawing.Color.Transparent;
            saveLink.DisabledLinkColor = System.Drawing.Color.FromArgb((int)(((byte)(160))), (int)(((byte)(160))), (int)(((byte)(160))));
            saveLink.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            saveLink.LinkColor = System.Drawing.Color.FromArgb((int)(((byte)(0))), (int)(((byte)(106))), (int)(((byte)(202))));
            saveLink.Name = "cyXV2uc5uP";
            saveLink.TabStop = true;
            saveLink.LinkClicked += this.saveLink_Click;
            //
            // VwAdminNetworkAccessOptions
            //
            resources.ApplyResources(this, "$this");
            BackColor = System.Drawing.Color.Transparent;
            Controls.Add(saveLink);
            Controls.Add(descriptionLabel);
            Controls.Add(messageText);
            Controls.Add(optionsPanel);
            Controls.Add(headlineLabel);
            Name = "VwAdminNetworkAccessOptions";
            Load += this.VwAdminNetworkAccessOptions_Load;
            ClientSizeChanged += this.VwAdminNetworkAccessOptions_ClientSizeChanged;
            VisibleChanged += this.VwAdminNetworkAccessOptions_VisibleChanged;
            optionsPanel.ResumeLayout(false);
            optionsPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private TextBoxes.StyledTextBox addressTextBox;
        private Labels.StyledLabel addressLabel;
        private TextBoxes.StyledTextBox hostNameTextBox;
        private CheckBoxes.TransparentCheckBox labelCheckBox;
        private Labels.StyledLabel hostNameLabel;
        private BorderlessPanels.BorderlessPanel optionsPanel;
        private UserControl_MessageText messageText;
        private System.Windows.Forms.Label descriptionLabel;
        private StyledLinks.HyperlinkLabel saveLink;
        private Labels.StyledLabel infoLabel;
        private System.Windows.Forms.ComboBox accessModeComboBox;
        private Labels.StyledLabel accessModeLabel;
        private CenteredLabels.CenteredLabel headlineLabel;
    }
}
