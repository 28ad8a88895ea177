/*
 * A hyperlink label preset with the theme link font and colour, middle-left text, zero padding, a
 * transparent background and no border.
 */
using System.Drawing;
using System.Windows.Forms;
using Launcher;
using StyledLinks;

namespace StyleDefaults
{
    /// <summary>
    /// Defines a url label with all required properties
    /// </summary>
    class StyleDefaults2 : HyperlinkLabel
    {
        public StyleDefaults2()
        {
            LinkFont = Startup2.GetAppState().GetScreenBase().GetLinkFont();
            NormalLinkColor = Startup2.GetAppState().GetScreenBase().GetLinkColor();
            // Each Current value starts equal to its Normal value, so the control begins in its
            // normal state.
            CurrentLinkColor = NormalLinkColor;
            TextAlignment = ContentAlignment.MiddleLeft;
            LinkPadding = new Padding(0, 0, 0, 0);
            HoverBackColor = Color.Transparent;
            NormalBackColor = Color.Transparent;
            CurrentBackColor = NormalBackColor;
            HoverBorderStyle = BorderStyle.None;
            NormalBorderStyle = BorderStyle.None;
            CurrentBorderStyle = NormalBorderStyle;
            // The normal state is set to HoverUnderline, while the hover state is set to
            // NeverUnderline.
            NormalBehavior = LinkBehavior.HoverUnderline;
            HoverBehavior = LinkBehavior.NeverUnderline;
            CurrentBehavior = NormalBehavior;
        }
    }
}
