/*
 * Start screen shown when the license manager opens: three hyperlink labels and an exit button let
 * the user pick what happens next. Each link handler writes its choice into the public
 * m_SelectAction field and closes the form, so the caller reads that field after the dialog
 * returns. The exit button closes without touching the field, leaving the Standard value set in
 * the constructor. The constructor also turns on double buffering and recolors the links with the
 * design's foreground color, and the background is painted as a diagonal gradient.
 */
using System;

namespace miroTor
{
    /// <summary>
    /// Shows the Start Screen. This dialog opens when the license manager is started.
    /// </summary>
    public class SelectStartViewDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Specifies what action is to be performed
        /// </summary>
        public enum SelectActions
        {
            /// <summary>
            /// Default set by the constructor; it stays when the form is closed by the exit button
            /// or the window's close box.
            /// </summary>
            Standard,
            Activation,
            NetworkConfiguration,
            ActivationOtherWay
        }
        /// <summary>
        /// Read by the caller after the dialog closes; within this class it is written only by the
        /// constructor and the three link handlers.
        /// </summary>
        public SelectActions m_SelectAction;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox LoginColor;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Button BTN_Exit;
        private System.Windows.Forms.PictureBox pictureBox1;
        private StyledLinks.HyperlinkLabel LL_WithoutWeb;
        private StyledLinks.HyperlinkLabel LL_WithWeb;
        private StyledLinks.HyperlinkLabel LL_NetworkOptions;

        public SelectStartViewDialog()
        {
            InitializeComponent();

            // Double buffering with all painting done in WM_PAINT keeps the gradient background
            // and links from flickering; ResizeRedraw is then switched off so a resize does not
            // force a full repaint.
            this.SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
            this.UpdateStyles();
            this.SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, false);
            this.UpdateStyles();
            this.m_SelectAction = SelectActions.Standard;
            // Each link's color comes from the design's foreground color and replaces the fixed
            // color set in InitializeComponent, after which InitStyle is called on that link.
            this.LL_WithWeb.CurrentLinkColor = Launcher.Startup2.GetAppState().GetDesign().GlobalFgColor();
            this.LL_WithWeb.InitStyle();
            this.LL_NetworkOptions.CurrentLinkColor = Launcher.Startup2.GetAppState().GetDesign().GlobalFgColor();
            this.LL_NetworkOptions.InitStyle();
            this.LL_WithoutWeb.CurrentLinkColor = Launcher.Startup2.GetAppState().GetDesign().GlobalFgColor();
            this.LL_WithoutWeb.InitStyle();
        }

        // The paint event handler for opening the Start Screen.
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, this.ClientSize.Width, this.ClientSize.Height); 
            
            // Same guard as in the other dialogs: no gradient is built while the client area is
            // empty.
            if(this.ClientSize.Width != 0 && this.ClientSize.Height != 0)
            {
                System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush( rect,
                    Launcher.Startup2.GetAppState().GetDesign().GetLightBlueColor(),
                    Launcher.Startup2.GetAppState().GetDesign().GetDeepBlueColor(),
                    System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal );
                e.Graphics.FillRectangle(brush, 0, 0, this.ClientSize.Width, this.ClientSize.Height);
            }
        }

        void LL_WithWeb_LinkClicked( object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e )
        {
            this.m_SelectAction = SelectActions.Activation;
            this.Close();
        }

        void LL_NetworkOptions_LinkClicked( object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e )
        {
            this.m_SelectAction = SelectActions.NetworkConfiguration;
            this.Close();
        }

        /// <summary>
        /// Leaves m_SelectAction unchanged, so the caller sees Standard.
        /// </summary>
        void BTN_Exit_Click( object sender, System.EventArgs e )
        {
            this.Close();
        }

        void LL_WithoutWeb_LinkClicked( object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e )
        {
            this.m_SelectAction = SelectActions.ActivationOtherWay;
            this.Close();
        }

		// Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
						
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof(SelectStartViewDialog ) );
            this.LoginColor = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.BTN_Exit = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.LL_WithoutWeb = new StyledLinks.HyperlinkLabel();
            this.LL_NetworkOptions = new StyledLinks.HyperlinkLabel();
            this.LL_WithWeb = new StyledLinks.HyperlinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.LoginColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // LoginColor
            // 
            resources.ApplyResources( this.LoginColor, imcUniLkLinuxLm.Strings.AdminLicense_LoginColor );
            this.LoginColor.BackColor = System.Drawing.Color.Transparent;
            this.LoginColor.Image = miroTor.Properties.Resources.nav_plain_blue;
            this.LoginColor.Name = imcUniLkLinuxLm.Strings.AdminLicense_LoginColor;
            this.LoginColor.TabStop = false;
            // 
            // pictureBox2
            // 
            resources.ApplyResources( this.pictureBox2, imcUniLkLinuxLm.Strings.AdminLicense_PictureBox2 );
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.Image = miroTor.Properties.Resources.nav_plain_blue;
            this.pictureBox2.Name = imcUniLkLinuxLm.Strings.AdminLicense_PictureBox2;
            this.pictureBox2.TabStop = false;
            // 
            // BTN_Exit
            // 
            resources.ApplyResources( this.BTN_Exit, imcUniLkLinuxLm.Strings.AdminLicense_BTN_Exit );
            this.BTN_Exit.ImageKey = miroTor.Properties.Resources.String2;
            this.BTN_Exit.Name = imcUniLkLinuxLm.Strings.AdminLicense_BTN_Exit;
            this.BTN_Exit.UseVisualStyleBackColor = true;
            this.BTN_Exit.Click += new System.EventHandler( this.BTN_Exit_Click );
            // 
            // pictureBox1
            // 
            resources.ApplyResources( this.pictureBox1, imcUniLkLinuxLm.Strings.AdminLicense_PictureBox1 );
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = miroTor.Properties.Resources.nav_plain_blue;
            this.pictureBox1.Name = imcUniLkLinuxLm.Strings.AdminLicense_PictureBox1;
            this.pictureBox1.TabStop = false;
            // 
            // LL_WithoutWeb
            // 
            resources.ApplyResources( this.LL_WithoutWeb, imcUniLkLinuxLm.Strings.AdminLicense_LL_WithoutWeb );
            this.LL_WithoutWeb.ActiveLinkColor = System.Drawing.Color.FromArgb( 253, 253, 253 );
            this.LL_WithoutWeb.BackColor = System.Drawing.Color.FromArgb( 90, 90, 90 );
            this.LL_WithoutWeb.ImageKey = miroTor.Properties.Resources.String2;
            this.LL_WithoutWeb.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.LL_WithoutWeb.LinkColor = System.Drawing.Color.FromArgb( 253, 253, 253 );
            this.LL_WithoutWeb.Name = imcUniLkLinuxLm.Strings.AdminLicense_LL_WithoutWeb;
            this.LL_WithoutWeb.TabStop = true;
            this.LL_WithoutWeb.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.LL_WithoutWeb_LinkClicked );
            // 
            // LL_NetworkOptions
            // 
            resources.ApplyResources( this.LL_NetworkOptions, imcUniLkLinuxLm.Strings.AdminLicense_LL_NetworkOptions );
            this.LL_NetworkOptions.ActiveLinkColor = System.Drawing.Color.FromArgb( 253, 253, 253 );
            this.LL_NetworkOptions.BackColor = System.Drawing.Color.FromArgb( 90, 90, 90 );
            this.LL_NetworkOptions.ImageKey = miroTor.Properties.Resources.String2;
            this.LL_NetworkOptions.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.LL_NetworkOptions.LinkColor = System.Drawing.Color.FromArgb( 253, 253, 253 );
            this.LL_NetworkOptions.Name = imcUniLkLinuxLm.Strings.AdminLicense_LL_NetworkOptions;
            this.LL_NetworkOptions.TabStop = true;
            this.LL_NetworkOptions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.LL_NetworkOptions_LinkClicked );
            // 
            // LL_WithWeb
            // 
            resources.ApplyResources( this.LL_WithWeb, imcUniLkLinuxLm.Strings.AdminLicense_LL_WithWeb );
            this.LL_WithWeb.ActiveLinkColor = System.Drawing.Color.FromArgb( 253, 253, 253 );
            this.LL_WithWeb.BackColor = System.Drawing.Color.FromArgb( 90, 90, 90 );
            this.LL_WithWeb.ImageKey = miroTor.Properties.Resources.String2;
            this.LL_WithWeb.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.LL_WithWeb.LinkColor = System.Drawing.Color.FromArgb( 253, 253, 253 );
            this.LL_WithWeb.Name = imcUniLkLinuxLm.Strings.AdminLicense_LL_WithWeb;
            this.LL_WithWeb.TabStop = true;
            this.LL_WithWeb.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.LL_WithWeb_LinkClicked );
            // 
            // SelectStartViewDialog
            // 
            resources.ApplyResources( this, imcUniLkLinuxLm.Strings.AdminLicense_SelectStartViewDialog );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.LL_WithoutWeb );
            this.Controls.Add( this.LL_NetworkOptions );
            this.Controls.Add( this.LL_WithWeb );
            this.Controls.Add( this.pictureBox1 );
            this.Controls.Add( this.BTN_Exit );
            this.Controls.Add( this.pictureBox2 );
            this.Controls.Add( this.LoginColor );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = imcUniLkLinuxLm.Strings.AdminLicense_SelectStartViewDialog;
            ((System.ComponentModel.ISupportInitialize)(this.LoginColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();
		}

		#endregion
    } // class
} // namespace
