/*
 * Shows the machine fingerprint held by the shared LicenceActivator in read-only fields, and
 * reports a mismatch. DoUpdate first refills the fields through UpdateFingerprintData using the
 * activator's SplitFingerprint list. Then, only while the activator is offline and
 * CheckFingerprintMatch fails, it shows a red error line that names the empty fields. The
 * ConnectionType picks the layout: one combined line in the PC name box with the other fields
 * hidden, or up to six separate values. ArrangeControls runs on every client size change and lines
 * all value boxes up to the right of the widest caption.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using miroTor.Properties;
using LicenceActivation;
using Launcher;
using Labels2;

namespace miroTor
{
    public class LmPage_FingerPrintData : LmPage
    {
        /// <summary>
        /// The same activator instance the wizard holds, so the fingerprint shown here matches what
        /// the wizard's checks use.
        /// </summary>
        LicenceActivator order;

        /// <summary>
        /// The designer height is kept because UpdateFingerprintData shrinks the panel to 100 in
        /// the combined layout and must restore it later.
        /// </summary>
        int panelHeight;
        /// <summary>
        /// Saved because the combined layout overwrites the PC name caption with "NET LICENSE", and
        /// the other layouts put it back from here.
        /// </summary>
        string pcNameCaption;

        private System.ComponentModel.IContainer components;
        private TextBoxes.StyledTextBox textBoxPcName;
        private Labels.StyledLabel labelPcName;
        private Labels.StyledLabel labelIpAddress;
        private Labels.StyledLabel labelHardDisk;
        private Labels.StyledLabel labelMacAddress;
        private TextBoxes.StyledTextBox textBoxIpAddress;
        private TextBoxes.StyledTextBox textBoxMacAddress;
        private TextBoxes.StyledTextBox textBoxHardDisk;
        private TextBoxes.StyledTextBox textBoxBoardId;
        private Labels.StyledLabel labelBoardId;
        private TextBoxes.StyledTextBox textBoxOther;
        private Labels.StyledLabel labelOther;
        private BorderlessPanels.BorderlessPanel panelFingerprint;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.Label labelError;

        internal LmPage_FingerPrintData(LicenceActivator refLicOrder)
        {
            this.order = refLicOrder;

            this.InitializeComponent();
            // Theme styling has to come after InitializeComponent, since the labels do not exist
            // before it runs.
            this.labelDescription.ForeColor = Launcher.Startup2.GetAppState().GetTheme().GetHeaderColor();
            this.labelDescription.Font = Launcher.Startup2.GetAppState().GetTheme().GetTitleFont();

            // Both values are read after InitializeComponent, so they hold the resource-applied
            // size and text.
            this.panelHeight = this.panelFingerprint.Height;
            this.pcNameCaption = this.labelPcName.Text;

            this.CornerRadius = 20;
        }

        public override LmPage.PageType IsPage
        {
            get { return LmPage.PageType.Fp; }
        }

        private void ArrangeControls()
        {
            int margin = Launcher.Startup2.GetAppState().GetTheme().OuterMargin; // outer distance

            this.labelDescription.Top = margin;
            // Reserves two text lines so that a longer description can wrap.
            this.labelDescription.Height = 2 * this.labelDescription.PreferredHeight;
            this.labelDescription.Left = margin;
            this.labelDescription.Width = this.ClientSize.Width - 2 * margin;

            this.panelFingerprint.Left = margin; // panel
            // The panel sits one margin below the description.
            this.panelFingerprint.Top = labelDescription.Bottom + margin;
            this.panelFingerprint.Width = this.ClientSize.Width - 2 * margin;

            // FP-Data
            int left = 30;
            this.labelError.Left = left;

            this.labelPcName.Left = this.labelHardDisk.Left = this.labelIpAddress.Left = this.labelMacAddress.Left = this.labelBoardId.Left = this.labelOther.Left = left;

            // The value column starts after the widest caption. For example, with left 30, PC name
            // width 60 (giving 80), hard disk width 90 (giving 120) and smaller others, valueLeft
            // is 120 and becomes 140 after the extra 20.
            int valueLeft = 20 + this.labelPcName.Width;

            if (left + this.labelHardDisk.Width > valueLeft)
                valueLeft = left + this.labelHardDisk.Width;
            if (left + this.labelMacAddress.Width > valueLeft)
                valueLeft = left + this.labelMacAddress.Width;
            if (left + this.labelIpAddress.Width > valueLeft)
                valueLeft = left + this.labelIpAddress.Width;
            if (left + this.labelBoardId.Width > valueLeft)
                valueLeft = left + this.labelBoardId.Width;
            if (left + this.labelOther.Width > valueLeft)
                valueLeft = left + this.labelOther.Width;

            // FPDatas
            int rightGap = 40;
            valueLeft += 20;
            this.textBoxPcName.Left = valueLeft;
            // Every box gets the same width, which runs to 40 short of the panel's right edge; for
            // example, panel Right 500 and valueLeft 140 give a width of 320.
            this.textBoxPcName.Width = this.panelFingerprint.Right - rightGap - valueLeft;

            this.textBoxHardDisk.Left = valueLeft;
            this.textBoxHardDisk.Width = this.panelFingerprint.Right - rightGap - valueLeft;

            this.textBoxMacAddress.Left = valueLeft;
            this.textBoxMacAddress.Width = this.panelFingerprint.Right - rightGap - valueLeft;

            this.textBoxIpAddress.Left = valueLeft;
            this.textBoxIpAddress.Width = this.panelFingerprint.Right - rightGap - valueLeft;

            this.textBoxBoardId.Left = valueLeft;
            this.textBoxBoardId.Width = this.panelFingerprint.Right - rightGap - valueLeft;

            this.textBoxOther.Left = valueLeft;
            this.textBoxOther.Width = this.panelFingerprint.Right - rightGap - valueLeft;

            // Each relayout hides the error; only the next DoUpdate with a mismatch shows it
            // again.
            this.labelError.Visible = false;
        }

        /// <summary>
        /// Only index 0 is handled; any other index changes nothing.
        /// </summary>
        internal void SetDescription(int index, string text)
        {
            if (index == 0)
            {
                this.labelDescription.Text = text;
            }
        }

        internal override void DoUpdate()
        {
            // The fields are refilled first so that the empty-field checks below read current
            // values.
            this.UpdateFingerprintData();

            // remove selection
            this.textBoxPcName.Select(0, 0);

            // While online, the error label keeps whatever visibility it had.
            if (!this.order.IsOnline)
            {
                if (!this.order.CheckFingerprintMatch())
                {
                    this.labelError.Text = Resources.ErrMsg_FingerPrintIncorrect;
                    this.labelError.Text += Environment.NewLine;

                    // Adds a ", " before every name except the first; for example, an empty MAC
                    // and PC name give the MAC text, then ", ", then the PC name text. The "other"
                    // field is not checked.
                    bool first = true;

                    if (this.textBoxMacAddress.Text.Length == 0)
                    {
                        this.labelError.Text += (!first ? ", " : "") + Resources.FPErrMsgText_MAC_Address;
                        first = false;
                    }
                    if (this.textBoxIpAddress.Text.Length == 0)
                    {
                        this.labelError.Text += (!first ? ", " : "") + Resources.FPErrMsgText_IP_Address;
                        first = false;
                    }
                    if (this.textBoxPcName.Text.Length == 0)
                    {
                        this.labelError.Text += (!first ? ", " : "") + Resources.FPErrMsgText_PC_Name;
                        first = false;
                    }
                    if (this.textBoxHardDisk.Text.Length == 0)
                    {
                        this.labelError.Text += (!first ? ", " : "") + Resources.FPErrMsgText_HardDisk;
                        first = false;
                    }
                    if (this.textBoxBoardId.Text.Length == 0)
                    {
                        this.labelError.Text += (!first ? ", " : "") + Resources.FPErrMsgText_BoardIdentifier;
                        first = false;
                    }

                    this.labelError.Text += Environment.NewLine;
                    this.labelError.Visible = true;
                }
                else
                {
                    this.labelError.Visible = false;
                }
            }
        }

        /// <summary>
        /// No drawing and no call to base, so base-class painting is skipped for this page.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
        }

        private void UpdateFingerprintData()
        {
            List<string> data = new List<string>();

            // The activator fills the list passed by ref; how many items it holds decides which
            // fields get text.
            this.order.SplitFingerprint(ref data);

            if (this.order.ConnectionType.Equals(LabelText.GetFooter()))
            {
                this.labelPcName.Text = "NET LICENSE";
                // Needs at least four items, joined with four spaces; with fewer, the box is left
                // empty.
                this.textBoxPcName.Text = (data.Count >= 4) ? (data[0] + "    " + data[1] + "    " + data[2] + "    " + data[3]) : "";
                this.textBoxOther.Text = this.textBoxBoardId.Text = this.textBoxMacAddress.Text = this.textBoxIpAddress.Text = this.textBoxHardDisk.Text = "";
            }
            else
            {
                if (this.order.ConnectionType.Equals(LabelText.GetTitle()))
                {
                    this.labelPcName.Text = this.pcNameCaption;
                    // Fields map by position, 0 through 5, and any missing position gives an empty
                    // box.
                    this.textBoxPcName.Text = (data.Count > 0) ? data[0] : "";
                    this.textBoxHardDisk.Text = (data.Count > 1) ? data[1] : "";
                    this.textBoxMacAddress.Text = (data.Count > 2) ? data[2] : "";
                    this.textBoxIpAddress.Text = (data.Count > 3) ? data[3] : "";
                    this.textBoxBoardId.Text = (data.Count > 4) ? data[4] : "";
                    this.textBoxOther.Text = (data.Count > 5) ? data[5] : "";
                }
                else
                {
                    this.labelPcName.Text = this.pcNameCaption;
                    // Only four boxes are cleared here; the board ID and other boxes keep their
                    // earlier text.
                    this.textBoxPcName.Text = this.textBoxHardDisk.Text = this.textBoxMacAddress.Text = this.textBoxIpAddress.Text = "";
                }
            }

            // Separate fields and captions appear only when the connection type differs from the
            // GetFooter value.
            bool visible = !this.order.ConnectionType.Equals(LabelText.GetFooter());

            this.textBoxHardDisk.Visible = visible;
            this.textBoxMacAddress.Visible = visible;
            this.textBoxIpAddress.Visible = visible;
            this.textBoxBoardId.Visible = visible;
            this.textBoxOther.Visible = visible;
            this.labelHardDisk.Visible = visible;
            this.labelMacAddress.Visible = visible;
            this.labelIpAddress.Visible = visible;
            this.labelBoardId.Visible = visible;
            this.labelOther.Visible = visible;

            if (visible)
            {
                this.panelFingerprint.Height = panelHeight;
            }
            else
            {
                // A fixed 100-pixel height fits the single combined line.
                this.panelFingerprint.Height = 100;
            }
        }

        private void HandleClientSizeChanged(object sender, EventArgs args)
        {
            this.ArrangeControls();
        }

        /// <summary>
        /// handler for change of FP item: update FP data list
        /// </summary>
        private void HandleFingerprintItemChanged(object sender, EventArgs args)
        {
            this.UpdateFingerprintData();
        }

        /// <summary>
        /// Disposes designer components before the base dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the read-only value boxes, their captions and the red error label, all inside the
        /// bordered panel. It also connects ClientSizeChanged to the layout handler.
        /// </summary>
        private void InitializeComponent()
        {

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LmPage_FingerPrintData));

            this.textBoxOther = new TextBoxes.StyledTextBox();
            this.labelOther = new Labels.StyledLabel();
            this.textBoxBoardId = new TextBoxes.StyledTextBox();
            this.labelBoardId = new Labels.StyledLabel();
            this.textBoxIpAddress = new TextBoxes.StyledTextBox();
            this.textBoxMacAddress = new TextBoxes.StyledTextBox();
            this.textBoxHardDisk = new TextBoxes.StyledTextBox();
            this.labelIpAddress = new Labels.StyledLabel();
            this.labelHardDisk = new Labels.StyledLabel();
            this.labelMacAddress = new Labels.StyledLabel();
            this.textBoxPcName = new TextBoxes.StyledTextBox();
            this.labelPcName = new Labels.StyledLabel();
            this.panelFingerprint = new BorderlessPanels.BorderlessPanel();
            this.labelError = new System.Windows.Forms.Label();
            this.labelDescription = new System.Windows.Forms.Label();
            this.panelFingerprint.SuspendLayout();
            this.SuspendLayout();

            // 
            // textBoxOther
            // 
            resources.ApplyResources(this.textBoxOther, "Eh7J2eNVZT");
            this.textBoxOther.ForeColor = System.Drawing.Color.Black;
            this.textBoxOther.Name = "Eh7J2eNVZT";
            this.textBoxOther.ReadOnly = true;

            // 
            // labelOther
            // 
            resources.ApplyResources(this.labelOther, "mJ3Jip7o5T");
            this.labelOther.ForeColor = System.Drawing.Color.Black;
            this.labelOther.Name = "mJ3Jip7o5T";

            // 
            // textBoxBoardId
            // 
            resources.ApplyResources(this.textBoxBoardId, "oJoJg8iamH");
            this.textBoxBoardId.ForeColor = System.Drawing.Color.Black;
            this.textBoxBoardId.Name = "oJoJg8iamH";
            this.textBoxBoardId.ReadOnly = true;

            // 
            // labelBoardId
            // 
            resources.ApplyResources(this.labelBoardId, "bRwJs4GUot");
            this.labelBoardId.ForeColor = System.Drawing.Color.Black;
            this.labelBoardId.Name = "bRwJs4GUot";

            // 
            // textBoxIpAddress
            // 
            resources.ApplyResources(this.textBoxIpAddress, "Fx5JGI4dbP");
            this.textBoxIpAddress.ForeColor = System.Drawing.Color.Black;
            this.textBoxIpAddress.Name = "Fx5JGI4dbP";
            this.textBoxIpAddress.ReadOnly = true;

            // 
            // textBoxMacAddress
            // 
            resources.ApplyResources(this.textBoxMacAddress, "vNpJkOI3Dw");
            this.textBoxMacAddress.ForeColor = System.Drawing.Color.Black;
            this.textBoxMacAddress.Name = "vNpJkOI3Dw";
            this.textBoxMacAddress.ReadOnly = true;

            // 
            // textBoxHardDisk
            // 
            resources.ApplyResources(this.textBoxHardDisk, "P3PJqmo2AP");
            this.textBoxHardDisk.ForeColor = System.Drawing.Color.Black;
            this.textBoxHardDisk.Name = "P3PJqmo2AP";
            this.textBoxHardDisk.ReadOnly = true;

            // 
            // labelIpAddress
            // 
            resources.ApplyResources(this.labelIpAddress, "oMUJVb2xmx");
            this.labelIpAddress.ForeColor = System.Drawing.Color.Black;
            this.labelIpAddress.Name = "oMUJVb2xmx";

            // 
            // labelHardDisk
            // 
            resources.ApplyResources(this.labelHardDisk, "g5fJSp8LHc");
            this.labelHardDisk.ForeColor = System.Drawing.Color.Black;
            this.labelHardDisk.Name = "g5fJSp8LHc";

            // 
            // labelMacAddress
            // 
            resources.ApplyResources(this.labelMacAddress, "CVfJCF698d");
            this.labelMacAddress.ForeColor = System.Drawing.Color.Black;
            this.labelMacAddress.Name = "CVfJCF698d";

            // 
            // textBoxPcName
            // 
            resources.ApplyResources(this.textBoxPcName, "o3mJ5u3xAT");
            this.textBoxPcName.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.textBoxPcName.ForeColor = System.Drawing.Color.Black;
            this.textBoxPcName.Name = "o3mJ5u3xAT";
            this.textBoxPcName.ReadOnly = true;

            // 
            // labelPcName
            // 
            resources.ApplyResources(this.labelPcName, "KrEJnLVMyT");
            this.labelPcName.ForeColor = System.Drawing.Color.Black;
            this.labelPcName.Name = "KrEJnLVMyT";

            // 
            // panelFingerprint
            // 
            resources.ApplyResources(this.panelFingerprint, "TNmJaAacvy");
            this.panelFingerprint.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.panelFingerprint.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelFingerprint.Controls.Add(this.labelError);
            this.panelFingerprint.Controls.Add(this.textBoxOther);
            this.panelFingerprint.Controls.Add(this.textBoxBoardId);
            this.panelFingerprint.Controls.Add(this.labelOther);
            this.panelFingerprint.Controls.Add(this.labelPcName);
            this.panelFingerprint.Controls.Add(this.textBoxPcName);
            this.panelFingerprint.Controls.Add(this.labelBoardId);
            this.panelFingerprint.Controls.Add(this.labelMacAddress);
            this.panelFingerprint.Controls.Add(this.textBoxIpAddress);
            this.panelFingerprint.Controls.Add(this.labelHardDisk);
            this.panelFingerprint.Controls.Add(this.textBoxMacAddress);
            this.panelFingerprint.Controls.Add(this.labelIpAddress);
            this.panelFingerprint.Controls.Add(this.textBoxHardDisk);
            this.panelFingerprint.Name = "TNmJaAacvy";

            // 
            // labelError
            // 
            resources.ApplyResources(this.labelError, "apUJofspyh");
            this.labelError.ForeColor = System.Drawing.Color.Red;
            this.labelError.Name = "apUJofspyh";

            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "CTpJBaY8HT");
            this.labelDescription.Name = "CTpJBaY8HT";

            // 
            // LmPage_FingerPrintData
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.panelFingerprint);
            this.Name = "LmPage_FingerPrintData";
            this.ClientSizeChanged += new System.EventHandler(this.HandleClientSizeChanged);
            this.panelFingerprint.ResumeLayout(false);
            this.panelFingerprint.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
