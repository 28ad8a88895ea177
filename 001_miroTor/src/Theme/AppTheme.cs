/*
 * Builds one fixed palette of colors, a set of fonts and a few layout sizes for the application's
 * views, and exposes each value through a getter. The static constructor first fills the shared
 * base colors. Each instance constructor then copies those bases into its own fields or derives
 * colors from percentages through three helpers: MakeGray, MakeBlueTint and Desaturate. The
 * instance constructor also asks a RegistryChecker, built with the launcher's logger, for a flag
 * it stores as isCompact. After construction, the getters and the alias members near the end only
 * read fields. The theme therefore stays as built unless a caller writes Spacing, BorderWidth, the
 * internal static colors or the compact flag.
 */
namespace Theme {
    using System.Drawing;
    using RegistryProbes;
    /// <summary>
    /// Holds one theme's values. Many getters share a single field, so editing that field changes
    /// what several getters return. Color is a struct, so every assignment here copies the value
    /// instead of sharing it.
    /// </summary>
    internal class AppTheme {
        /// <summary>
        /// Mode chosen in the constructor. The constructor fills colors and fonts only when this
        /// equals 1.
        /// </summary>
        private int activeMode;
        /// <summary>
        /// Shared, writable base colors that the instance constructor reads. Color is a value type,
        /// so an instance built before a later change to these fields keeps the old values in its
        /// own fields.
        /// </summary>
        internal static Color PrimaryDark;
        internal static Color TextGray;
        internal static Color AccentRed;
        private Color headerColor;
        /// <summary>
        /// Neutral grays named by their single channel value and filled once by the static
        /// constructor. For example, gray230 is (230, 230, 230).
        /// </summary>
        private static Color gray100;
        private static Color gray128;
        private static Color gray150;
        private static Color gray160;
        private static Color gray180;
        private static Color gray190;
        private static Color gray200;
        private static Color gray210;
        private static Color gray212;
        private static Color gray218;
        private static Color gray220;
        private static Color gray222;
        private static Color gray230;
        private static Color gray236;
        private static Color gray240;
        private static Color gray248;
        /// <summary>
        /// Hue colors that the static constructor also fills. brightRed feeds the error, warning,
        /// crimson and red tint colors, darkRed feeds the danger color, darkGreen the legend color
        /// and brightGreen the shade color.
        /// </summary>
        private static Color steelBlue;
        private static Color brightRed;
        private static Color darkRed;
        private static Color darkGreen;
        private static Color brightGreen;
        private static Color paleYellow;
        /// <summary>
        /// Layout sizes set by the constructor: items are 85 wide and 25 high, panels 335 wide, and
        /// the margin is 8. No unit is fixed in this class.
        /// </summary>
        private int itemWidth;
        private int itemHeight;
        private int panelWidth;
        private int margin;
        /// <summary>
        /// Fonts built by the constructor from one family name. They differ only in size and style.
        /// </summary>
        private Font headingXLFont;
        private Font headingLFont;
        private Font headingMFont;
        private Font subheadingFont;
        private Font bodyFont;
        private Font captionFont;
        private Font smallFont;
        private Font linkFont;
        private Font labelFont;
        private Font bodyItalicFont;
        private Font labelItalicFont;
        private Font menuFont;
        private Font titleFont;
        private Font largeTitleFont;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal int GetActiveMode() {
            return this.activeMode;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal int GetTabHeight() {
            return 40;
        }
        /// <summary>
        /// A field initializer, so the value is already 12 before the constructor body runs. It is
        /// a writable field, and UiSpace and MessageSpacing read it on every call, so a caller's
        /// change shows through both.
        /// </summary>
        internal int Spacing = 12;
        /// <summary>
        /// A writable field that the constructor sets to 0. GetBorderWidth reads it on each call.
        /// </summary>
        internal int BorderWidth;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal int GetBorderWidth() {
            return this.BorderWidth;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetHeaderColor() {
            return this.headerColor;
        }
        private Color toolbarColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetToolbarColor() {
            return this.toolbarColor;
        }
        private Color menuColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetMenuColor() {
            return this.menuColor;
        }
        private Color buttonFaceColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetButtonFaceColor() {
            return this.buttonFaceColor;
        }
        private Color selectionColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetSelectionColor() {
            return this.selectionColor;
        }
        private Color focusColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetFocusColor() {
            return this.focusColor;
        }
        private Color scrollBarColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetScrollBarColor() {
            return this.scrollBarColor;
        }
        private Color progressColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetProgressColor() {
            return this.progressColor;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Font GetTitleFont() {
            return this.titleFont;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Font GetBodyFont() {
            return this.bodyFont;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Font GetLabelFont() {
            return this.labelFont;
        }
        private Color sliderTrackColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetSliderTrackColor() {
            return this.sliderTrackColor;
        }
        private Color sliderColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetSliderColor() {
            return this.sliderColor;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Font GetHeadingXLFont() {
            return this.headingXLFont;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Font GetHeadingLFont() {
            return this.headingLFont;
        }
        private Color gridLineColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetGridLineColor() {
            return this.gridLineColor;
        }
        private Color checkColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetCheckColor() {
            return this.checkColor;
        }
        private Color captionBarColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetCaptionBarColor() {
            return this.captionBarColor;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Font GetSmallFont() {
            return this.smallFont;
        }
        /// <summary>
        /// The footer, note, small and small-alt getters all return the same 9.25 pt smallFont
        /// object.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Font GetFooterFont() {
            return this.smallFont;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Font GetNoteFont() {
            return this.smallFont;
        }
        private Color highlightColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetHighlightColor() {
            return this.highlightColor;
        }
        private Color pressedColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetPressedColor() {
            return this.pressedColor;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Font GetBodyTextFont() {
            return this.bodyFont;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Font GetBodyCopyFont() {
            return this.bodyFont;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Font GetHeadingMFont() {
            return this.headingMFont;
        }
        private Color textColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetTextColor() {
            return this.textColor;
        }
        private Color darkTextColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetDarkTextColor() {
            return this.darkTextColor;
        }
        private Color textBoxColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetTextBoxColor() {
            return this.textBoxColor;
        }
        private Color borderColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetBorderColor() {
            return this.borderColor;
        }
        private Color cardColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetCardColor() {
            return this.cardColor;
        }
        private Color tooltipColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetTooltipColor() {
            return this.tooltipColor;
        }
        private Color tabColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetTabColor() {
            return this.tabColor;
        }
        private Color tabActiveColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetTabActiveColor() {
            return this.tabActiveColor;
        }
        private Color tabHoverColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetTabHoverColor() {
            return this.tabHoverColor;
        }
        private Color listColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetListColor() {
            return this.listColor;
        }
        private Color listAltColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetListAltColor() {
            return this.listAltColor;
        }
        private Color errorColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetErrorColor() {
            return this.errorColor;
        }
        private Color infoColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetInfoColor() {
            return this.infoColor;
        }
        private Color successColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetSuccessColor() {
            return this.successColor;
        }
        private Color navColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetNavColor() {
            return this.navColor;
        }
        private Color warnColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetWarnColor() {
            return this.warnColor;
        }
        private Color disabledTextColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetDisabledTextColor() {
            return this.disabledTextColor;
        }
        private Color shadowColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetShadowColor() {
            return this.shadowColor;
        }
        private Color shadeColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetShadeColor() {
            return this.shadeColor;
        }
        private Color dangerColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetDangerColor() {
            return this.dangerColor;
        }
        private Color mutedColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetMutedColor() {
            return this.mutedColor;
        }
        private Color lightBlueColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetLightBlueColor() {
            return this.lightBlueColor;
        }
        private Color mediumBlueColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetMediumBlueColor() {
            return this.mediumBlueColor;
        }
        private Color deepBlueColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetDeepBlueColor() {
            return this.deepBlueColor;
        }
        private Color indigoColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetIndigoColor() {
            return this.indigoColor;
        }
        private Color legendColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetLegendColor() {
            return this.legendColor;
        }
        private Color toggleColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetToggleColor() {
            return this.toggleColor;
        }
        private Color transparentColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetTransparentColor() {
            return this.transparentColor;
        }
        private Color clearColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetClearColor() {
            return this.clearColor;
        }
        private Color hoverColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetHoverColor() {
            return this.hoverColor;
        }
        private Color outlineColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetOutlineColor() {
            return this.outlineColor;
        }
        private Color linkColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetLinkColor() {
            return this.linkColor;
        }
        private Color scrollThumbColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetScrollThumbColor() {
            return this.scrollThumbColor;
        }
        private Color scrollTrackColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetScrollTrackColor() {
            return this.scrollTrackColor;
        }
        private Color noneColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetNoneColor() {
            return this.noneColor;
        }
        private Color crimsonColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetCrimsonColor() {
            return this.crimsonColor;
        }
        private Color redTint;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetRedTint() {
            return this.redTint;
        }
        private Color redShade;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetRedShade() {
            return this.redShade;
        }
        private Color blueTint;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetBlueTint() {
            return this.blueTint;
        }
        private Color blackColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetBlackColor() {
            return this.blackColor;
        }
        private Color blackTint;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetBlackTint() {
            return this.blackTint;
        }
        private Color tealColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetTealColor() {
            return this.tealColor;
        }
        private Color tealAlt;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetTealAlt() {
            return this.tealAlt;
        }
        private Color greenTint;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetGreenTint() {
            return this.greenTint;
        }
        private Color greenAlt;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetGreenAlt() {
            return this.greenAlt;
        }
        private Color orangeTint;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetOrangeTint() {
            return this.orangeTint;
        }
        private Color orangeAlt;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetOrangeAlt() {
            return this.orangeAlt;
        }
        private Color purpleTint;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetPurpleTint() {
            return this.purpleTint;
        }
        private Color purpleAlt;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetPurpleAlt() {
            return this.purpleAlt;
        }
        private Color primaryTint;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetPrimaryTint() {
            return this.primaryTint;
        }
        private Color secondaryTint;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetSecondaryTint() {
            return this.secondaryTint;
        }
        private Color accentTint;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetAccentTint() {
            return this.accentTint;
        }
        private Color neutralTint;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetNeutralTint() {
            return this.neutralTint;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetTextColorAlt() {
            return this.textColor;
        }
        private Color subtleColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetSubtleColor() {
            return this.subtleColor;
        }
        /// <summary>
        /// The constructor sets this field to AccentRed, but GetAccentRed below reads the static
        /// AccentRed instead of this field.
        /// </summary>
        private Color accentRedColor;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Color GetAccentRed() {
            return AppTheme.AccentRed;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Font GetBodyFontAlt() {
            return this.bodyFont;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Font GetCaptionFont() {
            return this.captionFont;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Font GetSubheadingFont() {
            return this.subheadingFont;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Font GetCaptionFontAlt() {
            return this.captionFont;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Font GetLinkFont() {
            return this.linkFont;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Font GetLargeTitleFont() {
            return this.largeTitleFont;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Font GetTitleFontAlt() {
            return this.titleFont;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Font GetMenuFont() {
            return this.menuFont;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal Font GetSmallFontAlt() {
            return this.smallFont;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal int GetItemWidth() {
            return this.itemWidth;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal int GetItemHeight() {
            return this.itemHeight;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal int GetPanelWidth() {
            return this.panelWidth;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal int GetMargin() {
            return this.margin;
        }
        private bool isCompact;
        [global::System.Runtime.CompilerServices.SpecialName]
        internal bool GetIsCompact() {
            return this.isCompact;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal void SetIsCompact(bool e) {
            this.isCompact = e;
        }
        // Other names the views use for the values above.
        internal Color GetForeColor() { return this.GetTextColor(); }
        /// <summary>
        /// Like GetForeColor, the aliases below call the main getter rather than reading a field,
        /// so each alias always agrees with the getter it wraps.
        /// </summary>
        internal Color GlobalFgColor() { return this.GetTextColor(); }
        internal Color getTextColor() { return this.GetTextColor(); }
        /// <summary>
        /// Warning maps to warnColor, which is brightRed (250, 0, 0), the same as errorColor. OK
        /// maps to successColor, which is MakeBlueTint(94) = (239, 243, 247), left unchanged by
        /// Desaturate at 0 percent.
        /// </summary>
        internal Color GetWarningColor() { return this.GetWarnColor(); }
        internal Color GetOkColor() { return this.GetSuccessColor(); }
        internal Color getBackgroundColorOK() { return this.GetSuccessColor(); }
        internal Color GetActiveLinkColor() { return this.GetLinkColor(); }
        internal Color GetMouseOverColor() { return this.GetHoverColor(); }
        /// <summary>
        /// Background and row colors come from listColor, which is MakeBlueTint(92) = (234, 240,
        /// 245). Sub rows use listAltColor, which is (239, 243, 247).
        /// </summary>
        internal Color getBackgroundColor() { return this.GetListColor(); }
        internal Color GetRowBackColor() { return this.GetListColor(); }
        internal Color GetSubRowBackColor() { return this.GetListAltColor(); }
        /// <summary>
        /// Highlight and update backgrounds both return selectionColor, the fixed (0, 106, 202).
        /// </summary>
        internal Color GetHighlightBackColor() { return this.GetSelectionColor(); }
        internal Color getBackgroundColorUpdate() { return this.GetSelectionColor(); }
        /// <summary>
        /// Returns mediumBlueColor, which is MakeBlueTint(90) = (229, 236, 243), the same value as
        /// indigoColor.
        /// </summary>
        internal Color getTextColorBlue() { return this.GetMediumBlueColor(); }
        internal Color GetMouseDownColor() { return this.GetPressedColor(); }
        /// <summary>
        /// The gradient runs from lightBlueColor, MakeBlueTint(66) = (168, 192, 214), to
        /// deepBlueColor, MakeBlueTint(78) = (198, 214, 228). The start is the darker of the two.
        /// </summary>
        internal Color GetGradientStartColor() { return this.GetLightBlueColor(); }
        internal Color GetGradientEndColor() { return this.GetDeepBlueColor(); }
        internal Font GetTextFont() { return this.GetBodyFont(); }
        internal Font GetFont() { return this.GetBodyFont(); }
        /// <summary>
        /// Grids use labelFont, the 8.75 pt regular font, which is also the size of the underlined
        /// link font.
        /// </summary>
        internal Font GetGridFont() { return this.GetLabelFont(); }
        internal int GetContentTop() { return this.GetTabHeight(); }
        /// <summary>
        /// These five properties, including hpHhrywbBy, all read the margin field, so they all
        /// return 8.
        /// </summary>
        internal int Margin { get { return this.margin; } }
        internal int MARGIN { get { return this.margin; } }
        internal int TextMargin { get { return this.margin; } }
        internal int OuterMargin { get { return this.margin; } }
        internal int hpHhrywbBy { get { return this.margin; } }
        internal int UiSpace { get { return this.Spacing; } }
        internal int MessageSpacing { get { return this.Spacing; } }
        /// <summary>
        /// Returns itemHeight, so buttons share the 25 used for item height.
        /// </summary>
        internal int ButtonHeight { get { return this.itemHeight; } }
        /// <summary>
        /// Order matters here: the compact flag is taken first, then the layout sizes, then
        /// activeMode gates every color and font. The static constructor has already run before
        /// this body, so the base colors it reads are set.
        /// </summary>
        internal AppTheme() {
            RegistryChecker checker;
            // The checker gets the launcher's logger. Nothing here catches exceptions, so a
            // failure while building the checker or inside IsAbsentAcrossViews propagates out of
            // this constructor.
            checker = new RegistryChecker(global::Launcher.Startup2.GetLogger());
            this.SetIsCompact(checker.IsAbsentAcrossViews());
            this.activeMode = 1;
            this.itemWidth = 85;
            this.itemHeight = 25;
            this.panelWidth = 335;
            this.margin = 8;
            // With any mode other than 1, the constructor would stop here. Every color field would
            // stay Color.Empty and every font field null, and the getters would return those
            // values.
            if (this.activeMode != 1) {
                return;
            }
            // Text uses the static PrimaryDark. Dark text and subtle colors use MakeGray(10),
            // which is (25, 25, 25) because 25.5 is truncated.
            this.textColor = AppTheme.PrimaryDark;
            this.darkTextColor = this.MakeGray(10);
            this.subtleColor = this.MakeGray(10);
            this.accentRedColor = AppTheme.AccentRed;
            // MakeGray(95) is (242, 242, 242) after truncating 242.25. MakeGray(100) is white.
            this.sliderTrackColor = this.MakeGray(95);
            this.sliderColor = this.MakeGray(100);
            // MakeBlueTint(100) is already white (255, 255, 255), whose average equals every
            // channel, so Desaturate leaves it unchanged at 80 or 100 percent. The orange, teal,
            // green and purple pairs and neutralTint therefore all come out white.
            this.orangeTint = this.Desaturate(this.MakeBlueTint(100), 80);
            this.orangeAlt = this.Desaturate(this.MakeBlueTint(100), 100);
            this.tealColor = this.Desaturate(this.MakeBlueTint(100), 80);
            this.tealAlt = this.Desaturate(this.MakeBlueTint(100), 100);
            this.greenTint = this.Desaturate(this.MakeBlueTint(100), 80);
            this.greenAlt = this.Desaturate(this.MakeBlueTint(100), 100);
            this.purpleTint = this.Desaturate(this.MakeBlueTint(100), 80);
            this.purpleAlt = this.Desaturate(this.MakeBlueTint(100), 100);
            // MakeBlueTint(88) is (224, 232, 240) with an average of 232. At 80 percent, red
            // shifts by +6.4 and blue by −6.4, both truncated toward zero to 6, giving (230, 232,
            // 234).
            this.accentTint = this.Desaturate(this.MakeBlueTint(88), 80);
            this.neutralTint = this.Desaturate(this.MakeBlueTint(100), 100);
            this.BorderWidth = 0;
            this.primaryTint = AppTheme.AccentRed;
            // MakeGray(70) is (178, 178, 178) after truncating 178.5. tooltipColor below gets the
            // same value.
            this.secondaryTint = this.MakeGray(70);
            // Fixed opaque header color. It is not derived from any helper.
            this.headerColor = global::System.Drawing.Color.FromArgb(255, 44, 77, 116);
            this.progressColor = this.MakeGray(100);
            this.scrollBarColor = AppTheme.gray230;
            this.buttonFaceColor = AppTheme.AccentRed;
            this.selectionColor = global::System.Drawing.Color.FromArgb(255, 0, 106, 202);
            this.focusColor = global::System.Drawing.Color.FromArgb(255, 0, 106, 202);
            this.toolbarColor = AppTheme.gray160;
            this.menuColor = AppTheme.gray210;
            // The same trace as accentTint at 85 percent: shifts of ±6.8 truncate to 6, so
            // textBoxColor also ends up (230, 232, 234).
            this.textBoxColor = this.Desaturate(this.MakeBlueTint(88), 85);
            // Desaturate at 0 percent returns its input unchanged. tabActiveColor and
            // tabHoverColor therefore both equal MakeBlueTint(89) = (226, 234, 241).
            this.tabActiveColor = this.Desaturate(this.MakeBlueTint(89), 0);
            this.tabColor = AppTheme.gray212;
            this.tooltipColor = this.MakeGray(70);
            // MakeBlueTint(25) is (63, 116, 165): red is 63.75 truncated, green is 70 + 46, blue
            // is 135 + 30.
            this.borderColor = this.MakeBlueTint(25);
            this.cardColor = this.MakeGray(100);
            this.successColor = this.Desaturate(this.MakeBlueTint(94), 0);
            this.tabHoverColor = this.Desaturate(this.MakeBlueTint(89), 0);
            this.listColor = this.Desaturate(this.MakeBlueTint(92), 0);
            this.listAltColor = this.Desaturate(this.MakeBlueTint(94), 0);
            // The untouched MakeBlueTint(88), i.e. (224, 232, 240).
            this.infoColor = this.MakeBlueTint(88);
            this.errorColor = AppTheme.brightRed;
            this.navColor = this.MakeGray(100);
            this.warnColor = AppTheme.brightRed;
            this.disabledTextColor = AppTheme.gray248;
            // MakeGray(31) is (79, 79, 79) after truncating 79.05. highlightColor below gets the
            // same value.
            this.shadowColor = this.MakeGray(31);
            this.shadeColor = AppTheme.brightGreen;
            this.dangerColor = AppTheme.darkRed;
            this.mutedColor = AppTheme.gray128;
            // MakeBlueTint(66) and MakeBlueTint(78) give (168, 192, 214) and (198, 214, 228).
            // Indigo and medium blue are both MakeBlueTint(90) = (229, 236, 243).
            this.lightBlueColor = this.MakeBlueTint(66);
            this.deepBlueColor = this.MakeBlueTint(78);
            this.indigoColor = this.MakeBlueTint(90);
            this.mediumBlueColor = this.MakeBlueTint(90);
            this.crimsonColor = AppTheme.brightRed;
            this.redTint = AppTheme.brightRed;
            this.redShade = AppTheme.brightRed;
            // MakeGray(0) is black with alpha 255. transparentColor, noneColor, clearColor and
            // both scroll colors all hold that opaque value.
            this.transparentColor = this.MakeGray(0);
            this.noneColor = this.MakeGray(0);
            this.legendColor = AppTheme.darkGreen;
            this.toggleColor = AppTheme.gray100;
            this.scrollThumbColor = this.MakeGray(0);
            this.scrollTrackColor = this.MakeGray(0);
            this.clearColor = this.MakeGray(0);
            this.hoverColor = AppTheme.AccentRed;
            this.outlineColor = AppTheme.PrimaryDark;
            this.linkColor = AppTheme.AccentRed;
            // MakeBlueTint(40) is (102, 144, 183), unchanged by Desaturate at 0 percent.
            // MakeBlueTint(0) on the next lines is (0, 70, 135), the same channels as PrimaryDark.
            this.blueTint = this.Desaturate(this.MakeBlueTint(40), 0);
            this.blackColor = this.MakeBlueTint(0);
            this.blackTint = this.MakeBlueTint(0);
            this.highlightColor = this.MakeGray(31);
            this.pressedColor = AppTheme.AccentRed;
            this.gridLineColor = AppTheme.gray240;
            this.checkColor = this.MakeGray(100);
            this.captionBarColor = AppTheme.gray220;
            // Every font is built with the family name returned by StringTable.GetString(24872),
            // in Point units with GDI char set 0. Only the size and style vary, from 24.25 pt here
            // down to 8.75 pt for labels and links. Each Font is a new object, so every AppTheme
            // holds its own set.
            this.headingXLFont = new global::System.Drawing.Font(global::ResourceStrings.StringTable.GetString(24872), 24.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headingLFont = new global::System.Drawing.Font(global::ResourceStrings.StringTable.GetString(24872), 20.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headingMFont = new global::System.Drawing.Font(global::ResourceStrings.StringTable.GetString(24872), 14.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.subheadingFont = new global::System.Drawing.Font(global::ResourceStrings.StringTable.GetString(24872), 12.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bodyFont = new global::System.Drawing.Font(global::ResourceStrings.StringTable.GetString(24872), 11.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.captionFont = new global::System.Drawing.Font(global::ResourceStrings.StringTable.GetString(24872), 9.75F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.smallFont = new global::System.Drawing.Font(global::ResourceStrings.StringTable.GetString(24872), 9.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // Same size as labelFont, but underlined.
            this.linkFont = new global::System.Drawing.Font(global::ResourceStrings.StringTable.GetString(24872), 8.75F, global::System.Drawing.FontStyle.Underline, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFont = new global::System.Drawing.Font(global::ResourceStrings.StringTable.GetString(24872), 8.75F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // The italic variants match the body size (11.25 pt) and the label size (8.75 pt).
            this.bodyItalicFont = new global::System.Drawing.Font(global::ResourceStrings.StringTable.GetString(24872), 11.25F, global::System.Drawing.FontStyle.Italic, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelItalicFont = new global::System.Drawing.Font(global::ResourceStrings.StringTable.GetString(24872), 8.75F, global::System.Drawing.FontStyle.Italic, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.menuFont = new global::System.Drawing.Font(global::ResourceStrings.StringTable.GetString(24872), 10.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleFont = new global::System.Drawing.Font(global::ResourceStrings.StringTable.GetString(24872), 12.75F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.largeTitleFont = new global::System.Drawing.Font(global::ResourceStrings.StringTable.GetString(24872), 15.75F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        }
        /// <summary>
        /// Maps a percentage e onto a straight line from (0, 70, 135) at 0 to white at 100. Red
        /// gains 255, green 185 and blue 120 times e/100, and each gain is truncated by the int
        /// cast. For e = 88 this gives (224, 232, 240). If e is below 0 or above 100, a channel
        /// leaves the 0 to 255 range and Color.FromArgb throws ArgumentException.
        /// </summary>
        internal Color MakeBlueTint(double e) {
            Color o = global::System.Drawing.Color.FromArgb(255, ((int)((255 * e) / 100)), (70 + ((int)((185 * e) / 100))), (135 + ((int)((120 * e) / 100))));
            return o;
        }
        /// <summary>
        /// Moves each channel o percent of the way toward the unrounded average of the three
        /// channels. At 0 the color is kept; at 100 the result is a near-gray, because each shift
        /// is truncated toward zero. With o between 0 and 100, each channel stays between its old
        /// value and the average, so it stays in range. Alpha is always reset to 255.
        /// </summary>
        internal Color Desaturate(Color e, double o) {
            double r = ((e.R + e.G) + e.B) / 3d;
            Color ao = global::System.Drawing.Color.FromArgb(255, (e.R + ((int)(((r - e.R) * o) / 100))), (e.G + ((int)(((r - e.G) * o) / 100))), (e.B + ((int)(((r - e.B) * o) / 100))));
            return ao;
        }
        /// <summary>
        /// Gray with every channel set to 255*e/100, truncated: 10 gives 25, 31 gives 79, 70 gives
        /// 178 and 100 gives 255. As with MakeBlueTint, an e outside 0 to 100 makes Color.FromArgb
        /// throw.
        /// </summary>
        internal Color MakeGray(double e) {
            Color o = global::System.Drawing.Color.FromArgb(255, ((int)((255 * e) / 100)), ((int)((255 * e) / 100)), ((int)((255 * e) / 100)));
            return o;
        }
        /// <summary>
        /// Runs once, before the first AppTheme is created or any static field is read, so the
        /// instance constructor can rely on these bases. Every color is opaque. AccentRed is (218,
        /// 0, 70), and PrimaryDark is (0, 70, 135), the same channels that MakeBlueTint(0)
        /// produces.
        /// </summary>
        static AppTheme() {
            AppTheme.PrimaryDark = global::System.Drawing.Color.FromArgb(255, 0, 70, 135);
            AppTheme.TextGray = global::System.Drawing.Color.FromArgb(255, 90, 90, 90);
            AppTheme.AccentRed = global::System.Drawing.Color.FromArgb(255, 218, 0, 70);
            AppTheme.gray100 = global::System.Drawing.Color.FromArgb(255, 100, 100, 100);
            AppTheme.gray128 = global::System.Drawing.Color.FromArgb(255, 128, 128, 128);
            AppTheme.gray150 = global::System.Drawing.Color.FromArgb(255, 150, 150, 150);
            AppTheme.gray160 = global::System.Drawing.Color.FromArgb(255, 160, 160, 160);
            AppTheme.gray180 = global::System.Drawing.Color.FromArgb(255, 180, 180, 180);
            AppTheme.gray190 = global::System.Drawing.Color.FromArgb(255, 190, 190, 190);
            AppTheme.gray200 = global::System.Drawing.Color.FromArgb(255, 200, 200, 200);
            AppTheme.gray210 = global::System.Drawing.Color.FromArgb(255, 210, 210, 210);
            AppTheme.gray212 = global::System.Drawing.Color.FromArgb(255, 212, 212, 212);
            AppTheme.gray218 = global::System.Drawing.Color.FromArgb(255, 218, 218, 218);
            AppTheme.gray220 = global::System.Drawing.Color.FromArgb(255, 220, 220, 220);
            AppTheme.gray222 = global::System.Drawing.Color.FromArgb(255, 222, 222, 222);
            AppTheme.gray230 = global::System.Drawing.Color.FromArgb(255, 230, 230, 230);
            AppTheme.gray236 = global::System.Drawing.Color.FromArgb(255, 236, 236, 236);
            AppTheme.gray240 = global::System.Drawing.Color.FromArgb(255, 240, 240, 240);
            AppTheme.gray248 = global::System.Drawing.Color.FromArgb(255, 248, 248, 248);
            AppTheme.steelBlue = global::System.Drawing.Color.FromArgb(255, 62, 108, 151);
            AppTheme.brightRed = global::System.Drawing.Color.FromArgb(255, 250, 0, 0);
            AppTheme.darkRed = global::System.Drawing.Color.FromArgb(255, 140, 0, 0);
            AppTheme.darkGreen = global::System.Drawing.Color.FromArgb(255, 0, 160, 0);
            AppTheme.brightGreen = global::System.Drawing.Color.FromArgb(255, 0, 200, 0);
            AppTheme.paleYellow = global::System.Drawing.Color.FromArgb(255, 255, 255, 220);
        }
    }
}
