/*
 * Shows a caller-supplied message with an OK and a Cancel button. The constructor builds the
 * controls from resources, puts the message into a link label, and restyles that label with the
 * shared design's link color and body font. The two buttons carry DialogResult OK and Cancel, so a
 * click closes the dialog and ShowDialog returns that value. The control box is hidden, and the
 * background is repainted as a diagonal gradient between two design colors.
 */
namespace miroTor
{
    /// <summary>
    /// Dialog that shows a message with an OK and a Cancel button.
    /// </summary>
    public class SelectOkCancelDialog : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button BTN_Yes;
        private System.Windows.Forms.Button BTN_No;
        private System.Windows.Forms.LinkLabel LB_Msg;

        public SelectOkCancelDialog(string Msg)
        {
            InitializeComponent();

            this.LB_Msg.Text = Msg;

            // Applied after InitializeComponent so these design values replace whatever the
            // resource file set on the label.
            this.LB_Msg.LinkColor = Launcher.Startup2.GetAppState().GetDesign().GetLinkColor();
            this.LB_Msg.Font      = Launcher.Startup2.GetAppState().GetDesign().GetBodyFont();
        }

        // Paints the gradient background of the dialog.
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            // The base class paints first, and the gradient below then covers the whole client
            // area.
            base.OnPaintBackground(e);
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, this.ClientSize.Width, this.ClientSize.Height); 
            
            // A minimized or not-yet-sized form has an empty client area, and a gradient brush
            // cannot be built over an empty rectangle, so painting is skipped then.
            if(this.ClientSize.Width != 0 && this.ClientSize.Height != 0)
            {
                System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush( rect,
                    Launcher.Startup2.GetAppState().GetDesign().GetLightBlueColor(),
                    Launcher.Startup2.GetAppState().GetDesign().GetDeepBlueColor(),
                    System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal);
                e.Graphics.FillRectangle(brush, 0, 0, this.ClientSize.Width, this.ClientSize.Height);
            }
        }
        
        // Clean up any resources being used.
        protected override void Dispose( bool disposing )
        {
            // Components are released only on an explicit Dispose; on the finalizer path
            // (disposing false) only the base class cleans up.
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }

            base.Dispose( disposing );
        }

		#region Window Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof(SelectOkCancelDialog ) );
            this.BTN_Yes = new System.Windows.Forms.Button();
            this.BTN_No = new System.Windows.Forms.Button();
            this.LB_Msg = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // BTN_Yes
            // 
            resources.ApplyResources( this.BTN_Yes, imcUniLkLinuxLm.Strings.AdminLicense_BTN_Yes );
            this.BTN_Yes.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BTN_Yes.ImageKey = miroTor.Properties.Resources.Resources_de_Designer;
            this.BTN_Yes.Name = imcUniLkLinuxLm.Strings.AdminLicense_BTN_Yes;
            this.BTN_Yes.UseVisualStyleBackColor = true;
            // 
            // BTN_No
            // 
            resources.ApplyResources( this.BTN_No, imcUniLkLinuxLm.Strings.AdminLicense_BTN_No );
            this.BTN_No.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BTN_No.ImageKey = miroTor.Properties.Resources.Resources_de_Designer;
            this.BTN_No.Name = imcUniLkLinuxLm.Strings.AdminLicense_BTN_No;
            this.BTN_No.UseVisualStyleBackColor = true;
            // 
            // LB_Msg
            // 
            resources.ApplyResources( this.LB_Msg, imcUniLkLinuxLm.Strings.AdminLicense_LB_Msg );
            this.LB_Msg.BackColor = System.Drawing.Color.Transparent;
            this.LB_Msg.ImageKey = miroTor.Properties.Resources.Resources_de_Designer;
            this.LB_Msg.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.LB_Msg.Name = imcUniLkLinuxLm.Strings.AdminLicense_LB_Msg;
            this.LB_Msg.TabStop = true;
            // 
            // SelectOkCancelDialog
            // 
            resources.ApplyResources( this, imcUniLkLinuxLm.Strings.AdminLicense_SelectOkCancelDialog );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add( this.LB_Msg );
            this.Controls.Add( this.BTN_No );
            this.Controls.Add( this.BTN_Yes );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = imcUniLkLinuxLm.Strings.AdminLicense_SelectOkCancelDialog;
            this.ResumeLayout( false );
            this.PerformLayout();
		}

		#endregion
    } // class

} // namespace
