using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Windows.Forms;
using LicenseViews;
using Launcher;

namespace miroTor
{
    /// <summary>
    /// Defines the UserControlBase for the LM UI components
    /// </summary>
    public class LmUserControlBase : UserControl
    {
        internal int CornerRadius;
        internal bool UseGradient;
        internal int GradientWidth;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Initializes a new instance of the LmUserControlBase class
        /// </summary>
        public LmUserControlBase()
        {
            components = null;
            // 0x15 is a corner radius of 21 pixels, passed to the gradient frame painter.
            CornerRadius = 0x00000015;
            UseGradient = true;
            GradientWidth = 300;

            InitializeComponent();

            // Double buffering with all painting in WM_PAINT avoids flicker from the gradient
            // background.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            UpdateStyles();

            // ResizeRedraw is turned off, so a resize repaints only newly exposed areas, not the
            // whole control.
            SetStyle(ControlStyles.ResizeRedraw, false);
            UpdateStyles();
        }

        /// <summary>
        /// Paint Event for the View screen.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            // The frame is painted from ClientSize after the base background, with theme colours
            // read on every paint.
            LicenseGridHelper.PaintGradientFrame(
                e,
                ClientSize,
                CornerRadius,
                Startup2.GetAppState().GetScreenBase().GetGradientStartColor(),
                Startup2.GetAppState().GetScreenBase().GetGradientEndColor(),
                UseGradient,
                GradientWidth);
        }

        /// <summary>
        /// Disposes the LmUserControlBase object.
        /// </summary>
        /// <param name="disposing">If true, disposes only disposable objects</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, not during
            // finalization.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

            // Autoscaling must be set to Font!
            AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
