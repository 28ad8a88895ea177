/*
 * A label that keeps a theme text colour, the theme label font, a transparent background and
 * top-left alignment in fields. It applies them when it is built and again on every Layout event.
 * SetAlignment changes the stored alignment, so the new alignment survives later layouts.
 * SetLineCount sets the height from the stored font.
 */
using System.Drawing;
using System.Windows.Forms;
using Launcher;

namespace CaptionLabels
{
	/// <summary>
	/// Summary description for CaptionLabel.
	/// </summary>
	internal class CaptionLabel : Label
	{
		private Color m_clrText, m_clrBackground;
		private System.Drawing.Font m_fontText;
		private ContentAlignment m_contAlign;

		public CaptionLabel()
		{
			#region MyRegion
			m_clrText = Startup2.GetAppState().GetTheme().GetTextColor();
			ForeColor = m_clrText;
			m_fontText = Startup2.GetAppState().GetTheme().GetLabelFont();
			Font = m_fontText;
			m_contAlign = ContentAlignment.TopLeft;
			TextAlign = m_contAlign;
			m_clrBackground = Color.Transparent;
			BackColor = m_clrBackground;

			this.Layout +=new LayoutEventHandler(CaptionLabel_Layout);
			#endregion
		}

		void CaptionLabel_Layout(object sender, LayoutEventArgs e)
		{
			ForeColor = m_clrText;
			BackColor = m_clrBackground;
			Font = m_fontText;
			TextAlign = m_contAlign;
		}



		internal void SetLineCount(int i)
		{
			// The half line uses integer division. Example: a 12-pixel font and 3 lines give 3*12
			// + 6 = 42 pixels.
			Height = i*m_fontText.Height + (m_fontText.Height/2);
		}
		internal void SetAlignment(ContentAlignment _ca)
		{
			m_contAlign = _ca;
			TextAlign = m_contAlign;
		}
	}
}
