/*
 * A panel that reads the theme's card colour once, when it is built. On every Layout event it sets
 * that colour and a borderless style again, so changes made to either property in between are lost
 * at the next layout pass.
 */
using System.Windows.Forms;
using System.Drawing;
using Launcher;

namespace BorderlessPanels 
{
	/// <summary>
	/// Summary description for BorderlessPanel.
	/// </summary>
    internal class BorderlessPanel : GradientControls.GradientPanel
    {
        #region ConstructorEtc
        Color m_clrBack;
        BorderStyle m_bs;
        public BorderlessPanel()
        {
            #region MyRegion
            // The theme is read only here, so a later theme change does not reach this panel.
            m_clrBack = Startup2.GetAppState().GetTheme().GetCardColor();
            m_bs = BorderStyle.None;

            this.Layout += new LayoutEventHandler(BorderlessPanel_Layout);
            #endregion
        }

        void BorderlessPanel_Layout(object sender, LayoutEventArgs e)
        {
            this.BackColor = m_clrBack;
            this.BorderStyle = m_bs;
        }
        #endregion
    }
}
