/*
 * A label that keeps the theme text colour, the body font, a transparent background and
 * middle-centre alignment in fields. It applies them only in its Layout handler, so the label
 * keeps default styling until its first layout pass. After that, each layout resets all four
 * properties.
 */
using System.Drawing;
using System.Windows.Forms;
using Launcher;

namespace CenteredLabels
{
	/// <summary>
	/// Summary description for CenteredLabel.
	/// </summary>
	internal class CenteredLabel : Label
	{
		Color m_clrText;
		Color m_clrBackground;
		System.Drawing.Font m_fontText;
		ContentAlignment m_contAlign;

		public CenteredLabel()
		{
			#region MyRegion
			m_clrText = Startup2.GetAppState().GetTheme().GetTextColor();
			m_fontText = Startup2.GetAppState().GetTheme().GetBodyFont();
			m_contAlign = System.Drawing.ContentAlignment.MiddleCenter;

			m_clrBackground = Color.Transparent;

			this.Layout +=new LayoutEventHandler(CenteredLabel_Layout);
			#endregion
		}

		void CenteredLabel_Layout(object sender, LayoutEventArgs e)
		{
			ForeColor = m_clrText;
			BackColor = m_clrBackground;
			Font = m_fontText;
			TextAlign = m_contAlign;
		}
	}
}
