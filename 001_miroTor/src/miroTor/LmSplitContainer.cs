/*
 * Split container that double-buffers itself and both of its panels, and paints a themed gradient
 * frame behind its client area.
 */
using System.Windows.Forms;


namespace miroTor
{
    public class LmSplitContainer : SplitContainer
    {
        public LmSplitContainer()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
            ControlStyles.OptimizedDoubleBuffer, true);

            // SetStyle is protected on Control, so it is called through reflection to give Panel1
            // and Panel2, which are separate child controls, the same double-buffer flags; without
            // this the panels would paint without double buffering.
            typeof(Control).GetMethod("SetStyle",
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.NonPublic).Invoke(this.Panel1,
                new object[] { ControlStyles.UserPaint |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer, true });

            typeof(Control).GetMethod("SetStyle",
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.NonPublic).Invoke(this.Panel2,
                new object[] { ControlStyles.UserPaint |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer, true });
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            
            // Drawn after the base background, on top of it, with theme colours read on every
            // paint, so a theme change shows on the next repaint.
            LicenseViews.LicenseGridHelper.PaintGradientFrame(e, this.ClientSize, 0,
                Launcher.Startup2.GetAppState().GetThemeSettings().GetLightBlueColor(),
                Launcher.Startup2.GetAppState().GetThemeSettings().GetDeepBlueColor(), true,
                0);
        }

    }
}
