namespace GradientControls
{
    /// <summary>
    /// Transparent panel that paints a gradient frame over its inherited background using the
    /// current theme colours.
    /// </summary>
    internal class GradientPanel : System.Windows.Forms.Panel
    {
        internal System.Drawing.Color StartColor;
        internal System.Drawing.Color EndColor;
        internal int GradientAngle;
        internal bool UseGradient;
        internal int GradientSpan;

        public GradientPanel()
        {
            // Colours are taken from the app theme at construction; later theme changes do not
            // reach an existing panel.
            this.StartColor = Launcher.Startup2.GetAppState().GetThemeSettings().GetAccentTint();
            this.EndColor = Launcher.Startup2.GetAppState().GetThemeSettings().GetDeepBlueColor();
            this.GradientAngle = 21;
            this.UseGradient = true;
            this.GradientSpan = 300;
            InitializeComponent();

            this.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.DoubleBuffer, true);
            this.UpdateStyles();

            // Resize redraw is turned off, so the frame is not repainted just because the size
            // changes.
            this.SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, false);
            this.UpdateStyles();
        }

        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            // Base painting runs first so the transparent background is drawn before the frame on
            // top of it.
            base.OnPaintBackground(e);
            LicenseViews.LicenseGridHelper.PaintGradientFrame(e, base.ClientSize, this.GradientAngle, this.StartColor, this.EndColor, this.UseGradient, this.GradientSpan);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();

            // GradientPanel
            this.BackColor = System.Drawing.Color.Transparent;
            this.ResumeLayout(false);
        }
    }
}
