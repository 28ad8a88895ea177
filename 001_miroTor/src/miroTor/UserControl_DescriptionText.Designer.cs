using System;

namespace miroTor
{
    /// <summary>
    /// Used for displaying description texts. 
    /// </summary>
    public class UserControl_DescriptionText : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label DESC_Label;

        public UserControl_DescriptionText()
        {
            this.InitializeComponent();

            this.DESC_Label.Font = Launcher.Startup2.GetAppState().GetDesign().GetBodyFont();
            this.DESC_Label.ForeColor = Launcher.Startup2.GetAppState().GetDesign().GetTextColor();
            this.Setposition();
        }

        /// <summary>
        /// Sets the displayed text.
        /// </summary>
        /// <param name="txt">The text to display.</param>
        internal void SetText( string txt )
        {
            this.DESC_Label.Text = txt;
        }
        /// <summary>
        /// Returns the displayed text.
        /// </summary>
        /// <returns>The displayed text</returns>
        internal string GetText()
        {
            return this.DESC_Label.Text;
        }

        /// <summary>
        /// Sets the height of the displayed description text
        /// </summary>
        /// <param name="numlines">Lines to display</param>
        internal void SetLineCount( int numlines )
        {
            this.Height = numlines * DESC_Label.Font.Height + DESC_Label.Font.Height / 2;
        }

        /// <summary>
        /// Sets the alignment of the displayed text.
        /// </summary>
        /// <param name="newValue">The new alignment.</param>
        internal void SetTextAlignment( System.Drawing.ContentAlignment newValue )
        {
            this.DESC_Label.TextAlign = newValue;
        }

        /// <summary>
        /// Sets the position of the description text inside the control.
        /// </summary>
        private void Setposition()
        {
            this.DESC_Label.Left = 1;
            this.DESC_Label.Top = 1;
            this.DESC_Label.Width = this.ClientSize.Width - 2;
            this.DESC_Label.Height = this.ClientSize.Height - 2;
        }

        private void UControl_DescriptionText_SizeChanged( object sender, System.EventArgs e )
        {
            this.Setposition();
        }

        // Clean up any resources being used.
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }

            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.DESC_Label = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // DESC_Label
            // 
            this.DESC_Label.Location = new System.Drawing.Point( 8, 6 );
            this.DESC_Label.Name = imcUniLkLinuxLm.Strings.AdminLicense_DESC_Label;
            this.DESC_Label.Size = new System.Drawing.Size( 35, 13 );
            this.DESC_Label.TabIndex = 0;
            this.DESC_Label.Text = null;
            this.DESC_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // UControl_DescriptionText
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6, 13 );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.DESC_Label );
            this.Name = imcUniLkLinuxLm.Strings.AdminLicense_UControl_DescriptionText;
            this.Size = new System.Drawing.Size( 357, 31 );
            this.SizeChanged += new System.EventHandler( this.UControl_DescriptionText_SizeChanged );
            this.ResumeLayout( false );
        }
        #endregion
    } // class

} // namespace
