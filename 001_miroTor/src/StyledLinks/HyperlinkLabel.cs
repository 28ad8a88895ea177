/*
 * A link label with a normal look, a hover look and a disabled look, each built from theme colours
 * and fixed borders, underline behaviours and back colours. The Current* fields hold the look in
 * force. UpdateStyle copies the hover or normal set into them, or the disabled colour and
 * behaviour when styling is off, and applies them at once. The Layout handler and ResetDefaults
 * both apply the Current* values, the stored font, the padding and the alignment again, so direct
 * property changes are overwritten. SetStyleEnabled runs UpdateStyle again with the last focus
 * flag.
 */
using System.Windows.Forms;
using System.Drawing;
using Launcher;

namespace StyledLinks 
{
	/// <summary>
	/// Summary description for HyperlinkLabel.
	/// </summary>
    internal class HyperlinkLabel : LinkLabel
    {
        #region constructorEtc
        /// <summary>
        /// When false, UpdateStyle shows the disabled look whatever the focus flag says.
        /// </summary>
        internal bool IsStyleEnabled;
        /// <summary>
        /// The last focus flag passed to UpdateStyle; SetStyleEnabled reuses it to redraw.
        /// </summary>
        internal bool m_bFocused;

        /// <summary>
        /// The Current* fields mirror the set that UpdateStyle chose last. The Layout handler and
        /// ResetDefaults apply them again.
        /// </summary>
        internal Color CurrentLinkColor;
        internal Color HoverLinkColor;
        internal Color NormalLinkColor;
        internal Color DisabledColor;

        internal Color CurrentBackColor;
        internal Color HoverBackColor;
        internal Color NormalBackColor;

        internal Font LinkFont;

        internal BorderStyle CurrentBorderStyle;
        internal BorderStyle HoverBorderStyle;
        internal BorderStyle NormalBorderStyle;

        internal LinkBehavior CurrentBehavior;
        internal LinkBehavior HoverBehavior;
        internal LinkBehavior NormalBehavior;
        internal LinkBehavior DisabledBehavior;

        internal ContentAlignment TextAlignment;
        internal Padding m_padding;
        public HyperlinkLabel()
        {
            #region MyRegion
            IsStyleEnabled = true;
            m_bFocused = false;

            DisabledColor = Startup2.GetAppState().GetTheme().GetDisabledTextColor();
            HoverLinkColor = Startup2.GetAppState().GetTheme().GetHoverColor();
            NormalLinkColor = Startup2.GetAppState().GetTheme().GetLinkColor();
            CurrentLinkColor = NormalLinkColor;
            LinkFont = Startup2.GetAppState().GetTheme().GetLinkFont();

            NormalBorderStyle = BorderStyle.None;
            HoverBorderStyle = BorderStyle.None;
            CurrentBorderStyle = NormalBorderStyle;

            // By default the back colours and border styles match for normal and hover. Hover
            // therefore differs only in colour and in underlining: normal links underline on
            // hover, hovered ones never do.
            NormalBehavior = LinkBehavior.HoverUnderline;
            HoverBehavior = LinkBehavior.NeverUnderline;
            DisabledBehavior = LinkBehavior.NeverUnderline;
            CurrentBehavior = NormalBehavior;

            TextAlignment = ContentAlignment.MiddleCenter;

            m_padding = new Padding(2, 1, 2, 2);

            NormalBackColor = Color.Transparent;
            HoverBackColor = Color.Transparent;
            CurrentBackColor = NormalBackColor;

            this.Layout += new LayoutEventHandler(HyperlinkLabel_Layout);
            #endregion
        }

        void HyperlinkLabel_Layout(object sender, LayoutEventArgs e)
        {
            // Unlike ResetDefaults, this handler also applies the disabled colour.
            DisabledLinkColor = DisabledColor;
            LinkColor = CurrentLinkColor;
            ActiveLinkColor = CurrentLinkColor;
            BackColor = CurrentBackColor;
            Font = LinkFont;
            BorderStyle = CurrentBorderStyle;
            LinkBehavior = CurrentBehavior;
            Padding = m_padding;
            TextAlign = TextAlignment;
        }

        // Other names the views use for the padding and for ResetDefaults.
        internal Padding LinkPadding { get { return m_padding; } set { m_padding = value; } }
        internal Padding f7prahg2VA { get { return m_padding; } set { m_padding = value; } }
        internal void InitStyle() { ResetDefaults(); }
        #endregion

        #region methods
        #region Override
        /// <summary>
        /// The font is applied again first, for every branch. Example: with styling enabled,
        /// UpdateStyle(true) switches to the hover colour and NeverUnderline, and
        /// UpdateStyle(false) goes back to the link colour and HoverUnderline.
        /// </summary>
        internal virtual void UpdateStyle(bool _b)
        {
            Font = LinkFont;
            m_bFocused = _b;
            //normale Darstellung, falls Enabled
            if (IsStyleEnabled)
            {
                if (m_bFocused)
                {
                    CurrentLinkColor = HoverLinkColor;
                    ActiveLinkColor = CurrentLinkColor;
                    LinkColor = CurrentLinkColor;

                    CurrentBackColor = HoverBackColor;
                    BackColor = CurrentBackColor;

                    CurrentBorderStyle = HoverBorderStyle;
                    BorderStyle = CurrentBorderStyle;

                    CurrentBehavior = HoverBehavior;
                    LinkBehavior = CurrentBehavior;
                }
                else
                {
                    CurrentLinkColor = NormalLinkColor;
                    ActiveLinkColor = CurrentLinkColor;
                    LinkColor = CurrentLinkColor;

                    CurrentBackColor = NormalBackColor;
                    BackColor = CurrentBackColor;

                    CurrentBorderStyle = NormalBorderStyle;
                    BorderStyle = CurrentBorderStyle;

                    CurrentBehavior = NormalBehavior;
                    LinkBehavior = CurrentBehavior;
                }
            }
            else
            {
                // The disabled colour fills all three link colours, and the normal back colour and
                // border are kept. The focus flag is still stored for later use.
                DisabledLinkColor = DisabledColor;
                CurrentLinkColor = DisabledColor;
                ActiveLinkColor = CurrentLinkColor;
                LinkColor = CurrentLinkColor;

                CurrentBackColor = NormalBackColor;
                BackColor = CurrentBackColor;

                CurrentBorderStyle = NormalBorderStyle;
                BorderStyle = CurrentBorderStyle;

                CurrentBehavior = DisabledBehavior;
                LinkBehavior = CurrentBehavior;
            }


        }
        #endregion

        #region Extensions
        /// <summary>
        /// The focus state is kept, so turning styling back on brings back the hover or normal look
        /// it had before.
        /// </summary>
        internal void SetStyleEnabled(bool _b)
        {
            IsStyleEnabled = _b;
            UpdateStyle(m_bFocused);
        }
        /// <summary>
        /// Updates the stored font as well, so later layouts and UpdateStyle keep the new font.
        /// </summary>
        internal void SetLinkFont(Font _f)
        {
            Font = LinkFont = _f;
        }

        /// <summary>
        /// Stores the alignment as well, so later layouts keep it.
        /// </summary>
        internal void SetTextAlignment(ContentAlignment _c)
        {
            TextAlign = TextAlignment = _c;
        }

        /// <summary>
        /// Applies the Current* state again without choosing a new look; it leaves
        /// DisabledLinkColor alone.
        /// </summary>
        internal void ResetDefaults()
        {
            LinkColor = CurrentLinkColor;
            ActiveLinkColor = CurrentLinkColor;
            BackColor = CurrentBackColor;
            Font = LinkFont;

            BorderStyle = CurrentBorderStyle;
            LinkBehavior = CurrentBehavior;

            Padding = m_padding;
            TextAlign = TextAlignment;
        }
        #endregion

        #endregion
    }
}
