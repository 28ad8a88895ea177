namespace LicenseManager {
    internal class StyledLabel : System.Windows.Forms.Label {
        private System.Drawing.Color labelForeColor; private System.Drawing.Color labelBackColor; private System.Drawing.Font labelFont; private System.Drawing.ContentAlignment labelAlignment; private System.Windows.Forms.Padding labelPadding; public StyledLabel() {
            RuntimeSupport.Initializer.Initialize(); this.ForeColor = labelForeColor = Theming.ThemeManager.GetCurrent().GetLabelStyle().GetForeColor(); this.Font = labelFont = Theming.ThemeManager.GetCurrent().GetLabelStyle().GetFont(); TextAlign = labelAlignment = System.Drawing.ContentAlignment.MiddleLeft; this.BackColor = labelBackColor = Theming.ThemeManager.GetCurrent().GetLabelStyle().GetBackColor(); this.Padding = labelPadding = new System.Windows.Forms.Padding(5, 2, 0, 2); InitializeLayout();
        }
        private void InitializeLayout() {
            this.SuspendLayout(); this.Layout += new System.Windows.Forms.LayoutEventHandler(OnLayoutRestoreStyle); this.ResumeLayout(false);
        }
        private void OnLayoutRestoreStyle(object sender, System.Windows.Forms.LayoutEventArgs e) {
            this.ForeColor = labelForeColor; this.BackColor = labelBackColor; this.Font = labelFont; TextAlign = labelAlignment; this.Padding = labelPadding;
        }
        internal void SetLineCount(int lines) {
            this.Height = lines * labelFont.Height + labelFont.Height / 2;
        }
        internal void SetAlignment(System.Drawing.ContentAlignment alignment) {
            labelAlignment = alignment; TextAlign = labelAlignment;
        }
    }
}
