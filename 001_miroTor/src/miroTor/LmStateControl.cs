/*
 * Base status panel with a title, a status line with an icon, and a configuration link. Subclasses
 * set the texts and update statusLabel, statusIcon and configLink. statusIcon starts hidden, and
 * subclasses show it per state.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace miroTor
{
    public class LmStateControl : LmUserControlBase
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox arrowIcon;
        internal Labels.StyledLabel titleLabel;
        internal StyledLinks.HyperlinkLabel configLink;
        internal Labels.StyledLabel statusLabel;
        internal System.Windows.Forms.PictureBox statusIcon;

        public LmStateControl()
        {
            InitializeComponent();
            
            // Set after InitializeComponent, so the theme's link font replaces the font assigned
            // there.
            configLink.LinkFont = Launcher.Startup2.GetAppState().GetThemeSettings().GetLinkFont();
            configLink.f7prahg2VA = new Padding(0, 0, 0, 0);
        }


        internal void SetLinkEnabled(bool enabled )
        {
            configLink.Enabled = enabled;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.titleLabel = new Labels.StyledLabel();
            this.statusLabel = new Labels.StyledLabel();
            this.arrowIcon = new System.Windows.Forms.PictureBox();
            this.configLink = new StyledLinks.HyperlinkLabel();
            this.statusIcon = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.arrowIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.BackColor = System.Drawing.Color.Transparent;
            this.titleLabel.Font = new System.Drawing.Font(ResourceStrings.StringTable.Cjvtf0fWIq(24872), 9.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.ForeColor = System.Drawing.Color.Black;
            this.titleLabel.Location = new System.Drawing.Point(10, 4);
            this.titleLabel.Name = ResourceStrings.StringTable.Cjvtf0fWIq(25060);
            this.titleLabel.Size = new System.Drawing.Size(99, 16);
            this.titleLabel.TabIndex = 0;
            this.titleLabel.Text = ResourceStrings.StringTable.Cjvtf0fWIq(25092);
            this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.BackColor = System.Drawing.Color.Transparent;
            this.statusLabel.Font = new System.Drawing.Font(ResourceStrings.StringTable.Cjvtf0fWIq(24872), 9.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusLabel.ForeColor = System.Drawing.Color.Black;
            this.statusLabel.Location = new System.Drawing.Point(37, 23);
            this.statusLabel.Name = ResourceStrings.StringTable.Cjvtf0fWIq(25120);
            this.statusLabel.Size = new System.Drawing.Size(55, 16);
            this.statusLabel.TabIndex = 1;
            this.statusLabel.Text = ResourceStrings.StringTable.Cjvtf0fWIq(25144);
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // arrowIcon
            // 
            this.arrowIcon.BackColor = System.Drawing.Color.Transparent;
            this.arrowIcon.Image = miroTor.Properties.Resources.navigate_right;
            this.arrowIcon.Location = new System.Drawing.Point(14, 44);
            this.arrowIcon.Name = ResourceStrings.StringTable.Cjvtf0fWIq(25162);
            this.arrowIcon.Size = new System.Drawing.Size(12, 12);
            this.arrowIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.arrowIcon.TabIndex = 2;
            this.arrowIcon.TabStop = false;
            // 
            // configLink
            // 
            this.configLink.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 106, 202);
            this.configLink.AutoSize = true;
            this.configLink.BackColor = System.Drawing.Color.Transparent;
            this.configLink.DisabledLinkColor = System.Drawing.Color.FromArgb(160, 160, 160);
            this.configLink.Font = new System.Drawing.Font(ResourceStrings.StringTable.Cjvtf0fWIq(24872), 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.configLink.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.configLink.LinkColor = System.Drawing.Color.FromArgb(0, 106, 202);
            this.configLink.Location = new System.Drawing.Point(37, 42);
            this.configLink.Name = ResourceStrings.StringTable.Cjvtf0fWIq(25188);
            this.configLink.Padding = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.configLink.Size = new System.Drawing.Size(72, 20);
            this.configLink.TabIndex = 3;
            this.configLink.TabStop = true;
            this.configLink.Text = ResourceStrings.StringTable.Cjvtf0fWIq(25216);
            this.configLink.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // statusIcon
            // 
            this.statusIcon.Image = miroTor.Properties.Resources.nav_plain_green;
            this.statusIcon.Location = new System.Drawing.Point(14, 24);
            this.statusIcon.Name = ResourceStrings.StringTable.Cjvtf0fWIq(25236);
            this.statusIcon.Size = new System.Drawing.Size(12, 12);
            this.statusIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.statusIcon.TabIndex = 4;
            this.statusIcon.TabStop = false;
            this.statusIcon.Visible = false;
            // 
            // LmStateControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.statusIcon);
            this.Controls.Add(this.configLink);
            this.Controls.Add(this.arrowIcon);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.titleLabel);
            this.Name = ResourceStrings.StringTable.Cjvtf0fWIq(25272);
            this.Size = new System.Drawing.Size(308, 73);
            ((System.ComponentModel.ISupportInitialize)(this.arrowIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
