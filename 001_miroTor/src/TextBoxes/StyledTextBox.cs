/*
 * A text box whose background follows its active state: the theme text-box colour when enabled and
 * the theme shade colour when disabled. ActiveBackColor remembers the current choice. Each layout
 * pass reapplies that colour together with the theme body font.
 */
using System.Drawing;
using System.Windows.Forms;
using Launcher;

namespace TextBoxes
{
	/// <summary>
	/// Textbox which sets its own colors based on its state
	/// </summary>
	class StyledTextBox : TextBox
	{
        /// <summary>
        /// ActiveBackColor starts as EnabledBackColor.
        /// </summary>
        internal Color ActiveBackColor;
        internal Color EnabledBackColor;
        internal Color DisabledBackColor;
        internal Font TextFont;

		/// <summary>
		/// Initializes a new instance of the StyledTextBox class
		/// </summary>
        public StyledTextBox()
		{
            EnabledBackColor = Startup2.GetAppState().GetScreenBase().GetTextBoxColor();
            DisabledBackColor = Startup2.GetAppState().GetScreenBase().GetShadeColor();
            ActiveBackColor = EnabledBackColor;

            TextFont = Startup2.GetAppState().GetScreenBase().GetBodyFont();

            InitializeControl();
		}

        private void InitializeControl()
        {
            SuspendLayout();

            Layout += OnLayout;

            ResumeLayout(false);
        }

        void OnLayout(object sender, LayoutEventArgs e)
        {
            BackColor = ActiveBackColor;
            Font = TextFont;
        }
        
        /// <summary>
        /// Reads Enabled, so the result also reflects Enabled being set directly without
        /// SetActiveState.
        /// </summary>
        public bool GetActiveState()
        {
            return Enabled;
        }
            
        public void SetActiveState(bool value)
        {
            if (value)
            {
                // ActiveBackColor is updated as well as BackColor, so later layout passes keep the
                // new colour.
                BackColor = ActiveBackColor = EnabledBackColor;
            }
            else
            {
                BackColor = ActiveBackColor = DisabledBackColor;
            }

            Enabled = value;
        }
    }
}
