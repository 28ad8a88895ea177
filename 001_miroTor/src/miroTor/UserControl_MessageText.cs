/*
 * Message strip that shows text in a label inside a bordered, card-colored control. It starts
 * hidden, so the hosting view must set the text and make it visible. Height is set either from a
 * line count (Set_Height) or by measuring the text with a temporary auto-sizing label
 * (MeasureTextHeight), and both write the control's own Height. Because the label is anchored on
 * all four sides, it grows and shrinks with the control.
 */
using System;

namespace miroTor
{
    /// <summary>
    /// Used for displaying message texts. 
    /// </summary>
    public class UserControl_MessageText : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label MSG_Label;

        public UserControl_MessageText()
        {
            this.InitializeComponent();

            // Hidden until the owning view decides to show a message.
            this.Visible = false;
            this.BackColor = Launcher.Startup2.GetAppState().GetDesign().GetCardColor();
            this.MSG_Label.Font = Launcher.Startup2.GetAppState().GetDesign().GetSubheadingFont();
            this.Setposition();
        }

        /// <summary>
        /// Sets the displayed text.
        /// </summary>
        /// <param name="txt">The text to display.</param>
        internal void SetMessage( string txt )
        {
            this.MSG_Label.Text = txt;
        }
        /// <summary>
        /// Returns the displayed text.
        /// </summary>
        /// <returns>The displayed text</returns>
        internal string GetMessage()
        {
            return this.MSG_Label.Text;
        }

        /// <summary>
        /// Sets the alignment of the displayed text.
        /// </summary>
        /// <param name="newValue">The new alignment.</param>
        internal void SetTextAlignment( System.Drawing.ContentAlignment newValue )
        {
            this.MSG_Label.TextAlign = newValue;
        }
      
        internal void Set_Height( int numlines )
        {
            // Adds one extra line of padding: with a font height of 16 and numlines 2, the control
            // becomes (2 + 1) * 16 = 48 pixels.
            this.Height = ( numlines + 1 ) * this.MSG_Label.Font.Height;
        }

        // Other names the views use for Set_Height.
        internal void yq07Okewen( int numlines ) { Set_Height( numlines ); }

        /// <summary>
        /// Returns the wrapped text height, and as a side effect sets this control's Height to that
        /// value plus one font height.
        /// </summary>
        internal int MeasureTextHeight( int ClientWidth )
        {
            System.Windows.Forms.Label label = new System.Windows.Forms.Label();
            label.Parent = this;
            label.Visible = false;
            label.Font = this.MSG_Label.Font;
            label.Size = new System.Drawing.Size( 100, 10 );
            // AutoSize wraps the text at ClientWidth - 50 and caps the height at 100 pixels, so
            // the returned height never exceeds 100; for example, ClientWidth 750 wraps at 700.
            label.MaximumSize = new System.Drawing.Size( ClientWidth - 50, 100);
            label.AutoSize = true;
            label.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            label.Location = new System.Drawing.Point( 0, 0 );
            label.Name = imcUniLkLinuxLm.Strings.AdminLicense_label;
            label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            label.Text = this.MSG_Label.Text;

            // get height
            this.Height = label.Height + this.MSG_Label.Font.Height;
            int height = label.Height;
            // Disposing the measuring label also removes it from this control's Controls
            // collection.
            label.Dispose();
            return height;
        }

        private void UserControl_MessageText_SizeChanged( object sender, System.EventArgs e )
        {
            this.Setposition();
        }

        private void Setposition()
        {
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
            this.MSG_Label = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // MSG_Label
            // 
            this.MSG_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.MSG_Label.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9.75F );
            this.MSG_Label.ForeColor = System.Drawing.Color.FromArgb( ( (System.Byte)( 240 ) ), ( (System.Byte)( 0 ) ), ( (System.Byte)( 0 ) ) );
            this.MSG_Label.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.MSG_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.MSG_Label.Location = new System.Drawing.Point( 15, 0);
            this.MSG_Label.Name = imcUniLkLinuxLm.Strings.AdminLicense_MSG_Label;
            this.MSG_Label.Size = new System.Drawing.Size( 699, 37 );
            this.MSG_Label.TabIndex = 1;
            this.MSG_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // UControl_MessageText
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6, 13 );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add( this.MSG_Label );
            this.Name = imcUniLkLinuxLm.Strings.AdminLicense_UControl_MessageText;
            this.Size = new System.Drawing.Size( 727, 38 );
            this.SizeChanged += new System.EventHandler( this.UserControl_MessageText_SizeChanged );
            this.ResumeLayout( false );
        }
        #endregion
    } // class
} // namespace
