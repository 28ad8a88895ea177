using System.Drawing;
using System.Windows.Forms;
using Launcher;

namespace CheckBoxes
{
	/// <summary>
	/// Defines a CheckBox
	/// </summary>
	class TransparentCheckBox : CheckBox
	{
        internal Font CheckBoxFont;

		/// <summary>
		/// Initializes a new instance of the CheckBox class
		/// </summary>
		public TransparentCheckBox()
		{
            CheckBoxFont = Startup2.GetAppState().GetScreenBase().GetBodyFont();

            BackColor = Color.Transparent;

            InitializeControl();
		}

        private void InitializeControl()
        {
            SuspendLayout();

            Layout += OnLayout;

            ResumeLayout(false);
        }

        /// <summary>
        /// Font and transparent back colour are reset on each layout, so values assigned from
        /// outside do not persist past the next layout.
        /// </summary>
        void OnLayout(object sender, LayoutEventArgs e)
        {
            Font = CheckBoxFont;

            BackColor = Color.Transparent;
        }
    }
}
