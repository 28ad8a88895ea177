/*
 * A caption label whose font, alignment and colours live in four internal fields. These default to
 * the theme subheading font, middle-left alignment, a transparent background and black text. They
 * are copied onto the control on every layout pass and whenever ApplyStyle is called.
 */
using System.Drawing;
using System.Windows.Forms;
using Launcher;

namespace Labels
{
	/// <summary>
	/// Label used for captions on the screen.
	/// </summary>
	class StyledLabel : Label
	{
        /// <summary>
        /// Callers may change these fields after construction. The change shows at the next layout
        /// pass or ApplyStyle call.
        /// </summary>
        internal Font LabelFont;
        internal ContentAlignment LabelTextAlign;
        internal Color LabelBackColor;
        internal Color LabelForeColor;
        
        /// <summary>
		/// Initializes a new instance of the StyledLabel class
		/// </summary>
		public StyledLabel()
		{
            LabelFont = Startup2.GetAppState().GetScreenBase().GetSubheadingFont();
            LabelTextAlign = ContentAlignment.MiddleLeft;
            LabelBackColor = Color.Transparent;
            LabelForeColor = Color.Black;
            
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
            Font = LabelFont;
            TextAlign = LabelTextAlign;
            BackColor = LabelBackColor;
            ForeColor = LabelForeColor;
        }
        
        /// <summary>
        /// Applies the fields immediately, without waiting for a layout event.
        /// </summary>
        internal void ApplyStyle()
        {
            Font = LabelFont;
            TextAlign = LabelTextAlign;
            BackColor = LabelBackColor;
            ForeColor = LabelForeColor;
        }
	}
}
