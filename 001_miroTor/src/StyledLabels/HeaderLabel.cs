/*
 * A header label styled from the theme: text colour, label font, card-colour background and
 * middle-left alignment. Padding is fixed at 5 on the left and 2 at the top and bottom. The values
 * are kept in fields, applied when the label is built and applied again on every Layout event, so
 * direct property changes are undone at the next layout. SetAlignment updates the stored value, so
 * its change survives layouts.
 */
using System.Drawing;
using System.Windows.Forms;
using Launcher;

namespace StyledLabels
{
	/// <summary>
	/// Summary description for HeaderLabel.
	/// </summary>
	internal class HeaderLabel : Label
	{
		private Color m_clrText, m_clrBackground;
		private System.Drawing.Font m_fontText;
		private ContentAlignment m_contAlign;

		public HeaderLabel()
		{
			#region MyRegion
			m_clrText = Startup2.GetAppState().GetTheme().GetTextColor();
			ForeColor = m_clrText;
			m_fontText = Startup2.GetAppState().GetTheme().GetLabelFont();
			Font = m_fontText;
			m_contAlign = System.Drawing.ContentAlignment.MiddleLeft;
			TextAlign = m_contAlign;
			m_clrBackground = Startup2.GetAppState().GetTheme().GetCardColor();
			BackColor = m_clrBackground;

			Padding = new Padding(5,2,0,2);

			this.Layout +=new LayoutEventHandler(HeaderLabel_Layout);
			#endregion
		}

		void HeaderLabel_Layout(object sender, LayoutEventArgs e)
		{
			ForeColor = m_clrText;
			BackColor = m_clrBackground;
			Font = m_fontText;
			TextAlign = m_contAlign;
			Padding = new Padding(5,2,0,2);
		}

		internal void SetLineCount(int j)
		{
			// Height is the line count times the font height plus half a font height. Example: 2
			// lines with a 14-pixel font give 28 + 7 = 35.
			Height = j*m_fontText.Height + (m_fontText.Height/2);
		}
		internal void SetAlignment(ContentAlignment _ca)
		{
			m_contAlign = _ca;
			TextAlign = m_contAlign;
		}
	}
}
