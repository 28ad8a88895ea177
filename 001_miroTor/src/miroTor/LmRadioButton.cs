using System.Drawing;
using System.Windows.Forms;
using Launcher;

namespace miroTor
{
    /// <summary>
    /// Defines a Radio Button for the SV application
    /// </summary>
    public class LmRadioButton : System.Windows.Forms.RadioButton
    {
        internal Font ThemeFont;

        /// <summary>
        /// Initializes a new instance of the LmRadioButton class
        /// </summary>
        public LmRadioButton()
        {
            // The theme font is read once at construction, so later theme changes do not reach an
            // existing button.
            ThemeFont = Startup2.GetAppState().GetScreenBase().GetBodyFont();
            
            InitializeControl();
        }

        private void InitializeControl()
        {
            SuspendLayout();

            Layout += OnLayout;

            ResumeLayout(false);
        }

        /// <summary>
        /// Reapplying the font on every layout pass overrides any font set by the designer or
        /// inherited from the parent.
        /// </summary>
        void OnLayout(object sender, LayoutEventArgs e)
        {
            Font = ThemeFont;
        }
    }
}
