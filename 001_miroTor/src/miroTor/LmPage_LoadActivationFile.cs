/*
 * A wizard page that lets the user pick an activation file, loads it into the licence activator
 * and shows the values split from its fingerprint in a read-only panel. The constructor builds the
 * controls, applies theme colours and lays them out, then records the info panel's height and
 * first caption so they can be restored later. Layout is recomputed on every size change. Choosing
 * a file remembers its folder, loads it, and fills six rows or one summary row depending on the
 * connection type. It then shows or hides the error box and calls NotifyWizard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Launcher;
using DelimitedText;
using LicenceStore;
using Labels2;

namespace miroTor {

    /// <summary>содержит элементы для загрузки файла активации</summary>
    public class LmPage_LoadActivationFile : LmPage {
        
        /// <summary>файл активации</summary>
        private LicenceActivation.LicenceActivator licenceActivator;
      
        /// <summary>начальная высота панели для загр. лиц. инф.</summary>
        private int initialInfoPanelHeight;

        /// <summary>начальный текст первой метки панели для загр. лиц. инф.</summary>
        private string initialFirstCaption;

        /// <summary>контейнер компонентов</summary>
        private IContainer components;

        /// <summary>
        /// Fourth fingerprint value in the full layout; cleared and hidden in the short layout,
        /// like the second, third, fifth and sixth rows.
        /// </summary>
        private TextBoxes.StyledTextBox fourthValueTextBox;

        private TextBoxes.StyledTextBox thirdValueTextBox;

        private TextBoxes.StyledTextBox secondValueTextBox;

        private Labels.StyledLabel fourthCaptionLabel;

        private Labels.StyledLabel secondCaptionLabel;

        private Labels.StyledLabel thirdCaptionLabel;

        /// <summary>
        /// The only value row that stays visible in both layouts; in the short layout it holds the
        /// joined summary.
        /// </summary>
        private TextBoxes.StyledTextBox firstValueTextBox;

        /// <summary>
        /// Its text is swapped for a resource string in the short layout and restored from
        /// initialFirstCaption in the full layout.
        /// </summary>
        private Labels.StyledLabel firstCaptionLabel;

        /// <summary>поле с путём к выбранному файлу</summary>
        private TextBoxes.StyledTextBox filePathTextBox;

        private Labels.StyledLabel filePathCaptionLabel;

        private TextBoxes.StyledTextBox fifthValueTextBox;

        private Labels.StyledLabel fifthCaptionLabel;

        private TextBoxes.StyledTextBox sixthValueTextBox;

        private Labels.StyledLabel sixthCaptionLabel;

        /// <summary>панель с информацией из загруженного файла</summary>
        private BorderlessPanels.BorderlessPanel infoPanel;

        /// <summary>поле для открытия файла лицензии</summary>
        private BorderlessPanels.BorderlessPanel filePanel;

        /// <summary>текст описания страницы</summary>
        private CaptionLabels.CaptionLabel descriptionLabel;

        /// <summary>сообщение при ошибке</summary>
        private UserControl_MessageText errorMessageText;

        /// <summary>гиперссылка выбора файла</summary>
        private StyledLinks.HyperlinkLabel chooseFileLink;

        /// <summary>
        /// конструктор класса "страница открытия файла лицензии"
        /// </summary>
        /// <param name="refLicOrder">файл активации</param>
        internal LmPage_LoadActivationFile( LicenceActivation.LicenceActivator refLicOrder) {
            components = null;
            // Kept for the file handler, which loads files into it and reads ConnectionType,
            // Fingerprint and IsLicenceLoaded.
            licenceActivator = refLicOrder;
            InitializeComponent();
            SetInitialState();
            ArrangeControls();
            // Captured after InitializeComponent and ArrangeControls, so these are the designer
            // values; the short layout overwrites both, and the full layout restores them from
            // here.
            initialInfoPanelHeight = infoPanel.Height;
            initialFirstCaption = firstCaptionLabel.Text;
            CornerRadius = 20;
            filePanel.GradientAngle = 0;
            infoPanel.GradientAngle = 0;
        }

        /// <summary>
        /// тип страницы
        /// </summary>
        public override LmPage.PageType IsPage {
            // Returns the same fixed value for every instance.
            get {
                return LmPage.PageType.LoadActivationFile;
            }
        }

        /// <summary>
        /// выставляет значения для стартового состояния страницы
        /// </summary>
        private void SetInitialState() {
            // Runs after InitializeComponent, so the theme colour replaces the white set there for
            // each box.
            filePathTextBox.BackColor = Startup2.GetAppState().GetThemeSettings().GetTextBoxColor();
            firstValueTextBox.BackColor = Startup2.GetAppState().GetThemeSettings().GetTextBoxColor();
            sixthValueTextBox.BackColor = Startup2.GetAppState().GetThemeSettings().GetTextBoxColor();
            thirdValueTextBox.BackColor = Startup2.GetAppState().GetThemeSettings().GetTextBoxColor();
            fourthValueTextBox.BackColor = Startup2.GetAppState().GetThemeSettings().GetTextBoxColor();
            secondValueTextBox.BackColor = Startup2.GetAppState().GetThemeSettings().GetTextBoxColor();
            fifthValueTextBox.BackColor = Startup2.GetAppState().GetThemeSettings().GetTextBoxColor();
            // The line count is set to 1 before the text and alignment are applied and to 2
            // afterwards; keep this order when changing the description setup.
            descriptionLabel.SetLineCount(1);
            descriptionLabel.Text = miroTor.Properties.Resources.DescText_OpenActFile;
            descriptionLabel.SetAlignment(ContentAlignment.BottomLeft);
            descriptionLabel.SetLineCount(2);
            // Hidden until a load attempt ends without a loaded licence.
            errorMessageText.Visible = false;
            errorMessageText.yq07Okewen(1);
            errorMessageText.SetTextAlignment(ContentAlignment.BottomLeft);
            errorMessageText.BackColor = Startup2.GetAppState().GetThemeSettings().GetCardColor();
            // The path box stays inactive until a file has been chosen.
            filePathTextBox.SetActiveState(false);
        }

        /// <summary>
        /// расставляет элементы страницы по координатам
        /// </summary>
        private void ArrangeControls() {
            // All outer spacing derives from this theme value.
            int margin = Startup2.GetAppState().GetThemeSettings().hpHhrywbBy;
            descriptionLabel.Left = margin;
            descriptionLabel.Top = margin / 2;
            // The description first spans the full width so its Bottom can place the link; it is
            // narrowed afterwards.
            descriptionLabel.Width = ClientSize.Width - 2 * margin;
            chooseFileLink.Left = ClientSize.Width - chooseFileLink.Width - margin;
            chooseFileLink.Top = descriptionLabel.Bottom - chooseFileLink.Height;
            // Leaves room for the link plus a 25 px gap; e.g. width 600, margin 20, link 100: the
            // link starts at 480 and the description ends at 20+455=475.
            descriptionLabel.Width = ClientSize.Width - descriptionLabel.Left - chooseFileLink.Width - 25;
            chooseFileLink.Height = descriptionLabel.Height;
            // Offsets inside filePanel, not the page.
            filePathTextBox.Top = 10;
            filePathCaptionLabel.Top = 10;
            filePathCaptionLabel.Height = filePathTextBox.Height;
            filePanel.Left = margin;
            filePanel.Top = descriptionLabel.Bottom + margin;
            filePanel.Width = ClientSize.Width - 2 * margin;
            infoPanel.Left = margin;
            infoPanel.Top = filePanel.Bottom + 15;
            infoPanel.Width = ClientSize.Width - 2 * margin;
            filePathTextBox.Width = filePanel.Width - filePathTextBox.Left - 20;
            int labelLeft = 20;
            filePathCaptionLabel.Left = labelLeft;
            int valueLeft, rightPadding;
            firstCaptionLabel.Left = secondCaptionLabel.Left = labelLeft;
            thirdCaptionLabel.Left = fourthCaptionLabel.Left = labelLeft;
            fifthCaptionLabel.Left = sixthCaptionLabel.Left = labelLeft;
            // The value column starts 20 px past the widest caption, e.g. widths 80 and 120 with
            // labelLeft 20 give 20+120+20=160; hidden captions still count.
            valueLeft = labelLeft + firstCaptionLabel.Width;
            if (labelLeft + secondCaptionLabel.Width > valueLeft) valueLeft = labelLeft + secondCaptionLabel.Width;
            if (labelLeft + thirdCaptionLabel.Width > valueLeft) valueLeft = labelLeft + thirdCaptionLabel.Width;
            if (labelLeft + fourthCaptionLabel.Width > valueLeft) valueLeft = labelLeft + fourthCaptionLabel.Width;
            if (labelLeft + fifthCaptionLabel.Width > valueLeft) valueLeft = labelLeft + fifthCaptionLabel.Width;
            if (labelLeft + sixthCaptionLabel.Width > valueLeft) valueLeft = labelLeft + sixthCaptionLabel.Width;
            rightPadding = 30;
            valueLeft += 20;
            firstValueTextBox.Left = valueLeft;
            // Each box runs to 30 px short of infoPanel.Right; with width 600 and margin 20 that
            // is 580-30-160=390.
            firstValueTextBox.Width = infoPanel.Right - rightPadding - valueLeft;
            secondValueTextBox.Left = valueLeft;
            secondValueTextBox.Width = infoPanel.Right - rightPadding - valueLeft;
            thirdValueTextBox.Left = valueLeft;
            thirdValueTextBox.Width = infoPanel.Right - rightPadding - valueLeft;
            fourthValueTextBox.Left = valueLeft;
            fourthValueTextBox.Width = infoPanel.Right - rightPadding - valueLeft;
            fifthValueTextBox.Left = valueLeft;
            fifthValueTextBox.Width = infoPanel.Right - rightPadding - valueLeft;
            sixthValueTextBox.Left = valueLeft;
            sixthValueTextBox.Width = infoPanel.Right - rightPadding - valueLeft;
            filePathTextBox.Left = valueLeft;
            filePathTextBox.Width = filePanel.Right - rightPadding - valueLeft;
            // Pins the error box to the bottom edge, margin above it.
            errorMessageText.Top = ClientSize.Height - errorMessageText.Height - margin;
            errorMessageText.Left = margin;
            errorMessageText.Width = ClientSize.Width - 2 * margin;
        }

        /// <summary>
        /// событие вызывается, когда размер LmPage меняется
        /// </summary>
        private void OnPageSizeChanged( object sender, EventArgs e) {
            // Wired to SizeChanged in InitializeComponent, so every resize reruns the whole
            // layout.
            ArrangeControls();
        }

        /// <summary>
        /// гиперссылка выбора файла
        /// </summary>
        private void OnChooseFileLinkClicked( object sender, LinkLabelLinkClickedEventArgs e) {
            // Stays empty when loading does not throw, so a failed load without an exception shows
            // an empty message.
            string errorMessage = "";
            while (true) {
                OpenFileDialog ofd = new OpenFileDialog();
                List<string> storageKeys = new List<string>();
                storageKeys.Add(LicenceStorage.LoadLicInfo);
                // The last used folder is read from licence storage under the LoadLicInfo key and
                // the Path attribute.
                string lastDirectory = LicenceStorage.GetAttributeValue(storageKeys, LicenceStorage.Path);
                int osMajor = System.Environment.OSVersion.Version.Major;
                int osMinor = System.Environment.OSVersion.Version.Minor;
                // On OS version 6.1 or later the dialog is forced to the older style.
                if (osMajor > 6 || (osMajor == 6 && (osMinor >= 1))) {
                    ofd.AutoUpgradeEnabled = false;
                }
                // A stored folder is used only when it is non-empty and still exists.
                if (lastDirectory.Length > 0) {
                    if (Directory.Exists(lastDirectory)) {
                        ofd.InitialDirectory = lastDirectory;

                    }
                }
                ofd.FileName = "";
                ofd.Filter = ResourceStrings.StringTable.Cjvtf0fWIq(33180);
                ofd.FilterIndex = 1;
                ofd.RestoreDirectory = true;
                // Cancelling leaves the page unchanged and does not notify the wizard.
                if (ofd.ShowDialog() != DialogResult.OK) {
                    return;
                }
                // The folder is saved before loading, so it is remembered even if the file fails
                // to load.
                LicenceStorage.SetAttributeValue(storageKeys, LicenceStorage.Path, Path.GetDirectoryName(ofd.FileName));
                // The path is shown before the load attempt and stays visible if loading throws.
                filePathTextBox.SetActiveState(true);
                filePathTextBox.Text = ofd.FileName;
                try {
                    licenceActivator.LoadLicenceFile(ofd.FileName);
                    // Picks the layout: the full six-row view only when ConnectionType equals
                    // LabelText.GetTitle().
                    bool isFullInfo = licenceActivator.ConnectionType.Equals(LabelText.GetTitle());
                    List<string> values, shortValues;
                    string summary;
                    if (isFullInfo == true) {
                        values = new List<string>();
                        // Missing positions become empty strings, e.g. four values leave the fifth
                        // and sixth rows blank.
                        DelimitedParser.Split(licenceActivator.Fingerprint, ref values);
                        firstValueTextBox.Text = values.Count > 0 ? values[0] : "";
                        secondValueTextBox.Text = values.Count > 1 ? values[1] : "";
                        thirdValueTextBox.Text = values.Count > 2 ? values[2] : "";
                        fourthValueTextBox.Text = values.Count > 3 ? values[3] : "";
                        fifthValueTextBox.Text = values.Count > 4 ? values[4] : "";
                        sixthValueTextBox.Text = values.Count > 5 ? values[5] : "";
                        // Undoes any shortening left by an earlier short-layout load.
                        infoPanel.Height = initialInfoPanelHeight;
                        firstCaptionLabel.Text = initialFirstCaption;
                    } else {
                        shortValues = new List<string>();
                        DelimitedParser.Split(licenceActivator.Fingerprint, ref shortValues);
                        // Joins at most the first four values with the resource separator; e.g.
                        // a,b,c,d,e gives a, sep, b, sep, c, sep, d, and e is dropped.
                        firstCaptionLabel.Text = ResourceStrings.StringTable.Cjvtf0fWIq(31800);
                        summary = shortValues.Count > 0 ? shortValues[0] : "";
                        summary += shortValues.Count > 1 ? ResourceStrings.StringTable.Cjvtf0fWIq(960) + shortValues[1] : "";
                        summary += shortValues.Count > 2 ? ResourceStrings.StringTable.Cjvtf0fWIq(960) + shortValues[2] : "";
                        summary += shortValues.Count > 3 ? ResourceStrings.StringTable.Cjvtf0fWIq(960) + shortValues[3] : "";
                        firstValueTextBox.Text = summary;
                        thirdValueTextBox.Text = "";
                        fourthValueTextBox.Text = "";
                        fifthValueTextBox.Text = "";
                        sixthValueTextBox.Text = "";
                        secondValueTextBox.Text = "";
                        // Shrinks the panel to fit the single remaining row.
                        infoPanel.Height = 45;
                    }
                    // Rows two to six follow the layout; the first row is always visible.
                    thirdValueTextBox.Visible = thirdCaptionLabel.Visible = isFullInfo;
                    fourthValueTextBox.Visible = fourthCaptionLabel.Visible = isFullInfo;
                    fifthValueTextBox.Visible = fifthCaptionLabel.Visible = isFullInfo;
                    sixthValueTextBox.Visible = sixthCaptionLabel.Visible = isFullInfo;
                    secondValueTextBox.Visible = secondCaptionLabel.Visible = isFullInfo;
                    filePathTextBox.SetActiveState(true);
                } catch ( Exception ex) {
                    errorMessage = ex.Message;
                }
                ofd.Dispose();
                // The error box is driven by IsLicenceLoaded, not by whether an exception
                // occurred.
                if (!(licenceActivator.IsLicenceLoaded == true)) { errorMessageText.SetMessage(errorMessage); errorMessageText.Visible = true; } else { errorMessageText.Visible = false; }
                // Runs after every completed attempt, whether it succeeded or failed.
                NotifyWizard();
                return;
            }
        }

        /// <summary>
        /// переопределенный метод для освобождения ресурсов
        /// </summary>
        protected override void Dispose( bool disposing) {
            // The constructor sets components to null, so the null check is needed; child controls
            // are disposed through the base call.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// создает и настраивает элементы страницы
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LmPage_LoadActivationFile));
            chooseFileLink = new StyledLinks.HyperlinkLabel();
            errorMessageText = new UserControl_MessageText();
            descriptionLabel = new CaptionLabels.CaptionLabel();
            filePanel = new BorderlessPanels.BorderlessPanel();
            filePathTextBox = new TextBoxes.StyledTextBox();
            filePathCaptionLabel = new Labels.StyledLabel();
            infoPanel = new BorderlessPanels.BorderlessPanel();
            sixthValueTextBox = new TextBoxes.StyledTextBox();
            fifthValueTextBox = new TextBoxes.StyledTextBox();
            sixthCaptionLabel = new Labels.StyledLabel();
            firstCaptionLabel = new Labels.StyledLabel();
            firstValueTextBox = new TextBoxes.StyledTextBox();
            fifthCaptionLabel = new Labels.StyledLabel();
            thirdCaptionLabel = new Labels.StyledLabel();
            fourthValueTextBox = new TextBoxes.StyledTextBox();
            secondCaptionLabel = new Labels.StyledLabel();
            thirdValueTextBox = new TextBoxes.StyledTextBox();
            fourthCaptionLabel = new Labels.StyledLabel();
            secondValueTextBox = new TextBoxes.StyledTextBox();
            filePanel.SuspendLayout();
            infoPanel.SuspendLayout();
            SuspendLayout();

            resources.ApplyResources(chooseFileLink, ResourceStrings.StringTable.Cjvtf0fWIq(28454));
            chooseFileLink.ActiveLinkColor = Color.FromArgb(0, 70, 135);
            chooseFileLink.BackColor = Color.Transparent;
            chooseFileLink.ImageKey = miroTor.Properties.Resources.String2;
            chooseFileLink.LinkBehavior = LinkBehavior.HoverUnderline;
            chooseFileLink.LinkColor = Color.FromArgb(0, 70, 135);
            chooseFileLink.Name = ResourceStrings.StringTable.Cjvtf0fWIq(28454);
            chooseFileLink.TabStop = true;
            chooseFileLink.LinkClicked += new LinkLabelLinkClickedEventHandler(OnChooseFileLinkClicked);

            resources.ApplyResources(errorMessageText, ResourceStrings.StringTable.Cjvtf0fWIq(29352));
            errorMessageText.BackColor = Color.FromArgb(255, 234, 170);
            errorMessageText.BorderStyle = BorderStyle.FixedSingle;
            errorMessageText.Name = ResourceStrings.StringTable.Cjvtf0fWIq(29352);

            resources.ApplyResources(descriptionLabel, ResourceStrings.StringTable.Cjvtf0fWIq(30120));
            descriptionLabel.BackColor = Color.Transparent;
            descriptionLabel.ForeColor = Color.FromArgb(0, 70, 135);
            descriptionLabel.ImageKey = miroTor.Properties.Resources.String2;
            descriptionLabel.Name = ResourceStrings.StringTable.Cjvtf0fWIq(30120);

            resources.ApplyResources(filePanel, ResourceStrings.StringTable.Cjvtf0fWIq(28336));
            filePanel.BackColor = Color.FromArgb(240, 240, 240);
            filePanel.Controls.Add(filePathTextBox);
            filePanel.Controls.Add(filePathCaptionLabel);
            filePanel.Name = ResourceStrings.StringTable.Cjvtf0fWIq(28336);

            resources.ApplyResources(filePathTextBox, ResourceStrings.StringTable.Cjvtf0fWIq(28370));
            filePathTextBox.BackColor = Color.FromArgb(255, 255, 255);
            filePathTextBox.ForeColor = Color.Black;
            filePathTextBox.Name = ResourceStrings.StringTable.Cjvtf0fWIq(28370);
            filePathTextBox.ReadOnly = true;
            filePathTextBox.TabStop = false;

            resources.ApplyResources(filePathCaptionLabel, ResourceStrings.StringTable.Cjvtf0fWIq(28410));
            filePathCaptionLabel.BackColor = Color.Transparent;
            filePathCaptionLabel.ForeColor = Color.Black;
            filePathCaptionLabel.ImageKey = miroTor.Properties.Resources.String2;
            filePathCaptionLabel.Name = ResourceStrings.StringTable.Cjvtf0fWIq(28410);

            resources.ApplyResources(infoPanel, ResourceStrings.StringTable.Cjvtf0fWIq(32004));
            infoPanel.BackColor = Color.FromArgb(240, 240, 240);
            infoPanel.Controls.Add(sixthValueTextBox);
            infoPanel.Controls.Add(fifthValueTextBox);
            infoPanel.Controls.Add(sixthCaptionLabel);
            infoPanel.Controls.Add(firstCaptionLabel);
            infoPanel.Controls.Add(firstValueTextBox);
            infoPanel.Controls.Add(fifthCaptionLabel);
            infoPanel.Controls.Add(thirdCaptionLabel);
            infoPanel.Controls.Add(fourthValueTextBox);
            infoPanel.Controls.Add(secondCaptionLabel);
            infoPanel.Controls.Add(thirdValueTextBox);
            infoPanel.Controls.Add(fourthCaptionLabel);
            infoPanel.Controls.Add(secondValueTextBox);
            infoPanel.Name = ResourceStrings.StringTable.Cjvtf0fWIq(32004);

            resources.ApplyResources(sixthValueTextBox, ResourceStrings.StringTable.Cjvtf0fWIq(31814));
            sixthValueTextBox.BackColor = Color.FromArgb(255, 255, 255);
            sixthValueTextBox.ForeColor = Color.Black;
            sixthValueTextBox.Name = ResourceStrings.StringTable.Cjvtf0fWIq(31814);
            sixthValueTextBox.ReadOnly = true;
            sixthValueTextBox.TabStop = false;

            resources.ApplyResources(fifthValueTextBox, ResourceStrings.StringTable.Cjvtf0fWIq(31854));
            fifthValueTextBox.BackColor = Color.FromArgb(255, 255, 255);
            fifthValueTextBox.ForeColor = Color.Black;
            fifthValueTextBox.Name = ResourceStrings.StringTable.Cjvtf0fWIq(31854);
            fifthValueTextBox.ReadOnly = true;
            fifthValueTextBox.TabStop = false;

            resources.ApplyResources(sixthCaptionLabel, ResourceStrings.StringTable.Cjvtf0fWIq(33324));
            sixthCaptionLabel.BackColor = Color.Transparent;
            sixthCaptionLabel.ForeColor = Color.Black;
            sixthCaptionLabel.ImageKey = miroTor.Properties.Resources.String2;
            sixthCaptionLabel.Name = ResourceStrings.StringTable.Cjvtf0fWIq(33324);

            resources.ApplyResources(firstCaptionLabel, ResourceStrings.StringTable.Cjvtf0fWIq(28756));
            firstCaptionLabel.BackColor = Color.Transparent;
            firstCaptionLabel.ForeColor = Color.Black;
            firstCaptionLabel.ImageKey = miroTor.Properties.Resources.String2;
            firstCaptionLabel.Name = ResourceStrings.StringTable.Cjvtf0fWIq(28756);

            resources.ApplyResources(firstValueTextBox, ResourceStrings.StringTable.Cjvtf0fWIq(31980));
            firstValueTextBox.BackColor = Color.FromArgb(255, 255, 255);
            firstValueTextBox.ForeColor = Color.Black;
            firstValueTextBox.Name = ResourceStrings.StringTable.Cjvtf0fWIq(31980);
            firstValueTextBox.ReadOnly = true;
            firstValueTextBox.TabStop = false;

            resources.ApplyResources(fifthCaptionLabel, ResourceStrings.StringTable.Cjvtf0fWIq(31838));
            fifthCaptionLabel.BackColor = Color.Transparent;
            fifthCaptionLabel.ForeColor = Color.Black;
            fifthCaptionLabel.ImageKey = miroTor.Properties.Resources.String2;
            fifthCaptionLabel.Name = ResourceStrings.StringTable.Cjvtf0fWIq(31838);

            resources.ApplyResources(thirdCaptionLabel, ResourceStrings.StringTable.Cjvtf0fWIq(30738));
            thirdCaptionLabel.BackColor = Color.Transparent;
            thirdCaptionLabel.ForeColor = Color.Black;
            thirdCaptionLabel.ImageKey = miroTor.Properties.Resources.String2;
            thirdCaptionLabel.Name = ResourceStrings.StringTable.Cjvtf0fWIq(30738);

            resources.ApplyResources(fourthValueTextBox, ResourceStrings.StringTable.Cjvtf0fWIq(31894));
            fourthValueTextBox.BackColor = Color.FromArgb(255, 255, 255);
            fourthValueTextBox.ForeColor = Color.Black;
            fourthValueTextBox.Name = ResourceStrings.StringTable.Cjvtf0fWIq(31894);
            fourthValueTextBox.ReadOnly = true;
            fourthValueTextBox.TabStop = false;

            resources.ApplyResources(secondCaptionLabel, ResourceStrings.StringTable.Cjvtf0fWIq(29854));
            secondCaptionLabel.BackColor = Color.Transparent;
            secondCaptionLabel.ForeColor = Color.Black;
            secondCaptionLabel.ImageKey = miroTor.Properties.Resources.String2;
            secondCaptionLabel.Name = ResourceStrings.StringTable.Cjvtf0fWIq(29854);

            resources.ApplyResources(thirdValueTextBox, ResourceStrings.StringTable.Cjvtf0fWIq(31924));
            thirdValueTextBox.BackColor = Color.FromArgb(255, 255, 255);
            thirdValueTextBox.ForeColor = Color.Black;
            thirdValueTextBox.Name = ResourceStrings.StringTable.Cjvtf0fWIq(31924);
            thirdValueTextBox.ReadOnly = true;
            thirdValueTextBox.TabStop = false;

            resources.ApplyResources(fourthCaptionLabel, ResourceStrings.StringTable.Cjvtf0fWIq(30654));
            fourthCaptionLabel.BackColor = Color.Transparent;
            fourthCaptionLabel.ForeColor = Color.Black;
            fourthCaptionLabel.ImageKey = miroTor.Properties.Resources.String2;
            fourthCaptionLabel.Name = ResourceStrings.StringTable.Cjvtf0fWIq(30654);

            resources.ApplyResources(secondValueTextBox, ResourceStrings.StringTable.Cjvtf0fWIq(31956));
            secondValueTextBox.BackColor = Color.FromArgb(255, 255, 255);
            secondValueTextBox.ForeColor = Color.Black;
            secondValueTextBox.Name = ResourceStrings.StringTable.Cjvtf0fWIq(31956);
            secondValueTextBox.ReadOnly = true;
            secondValueTextBox.TabStop = false;

            resources.ApplyResources(this, ResourceStrings.StringTable.Cjvtf0fWIq(24858));
            BackColor = Color.Transparent;
            Controls.Add(chooseFileLink);
            Controls.Add(errorMessageText);
            Controls.Add(descriptionLabel);
            Controls.Add(filePanel);
            Controls.Add(infoPanel);
            Name = ResourceStrings.StringTable.Cjvtf0fWIq(33340);
            SizeChanged += new EventHandler(OnPageSizeChanged);
            filePanel.ResumeLayout(false);
            filePanel.PerformLayout();
            infoPanel.ResumeLayout(false);
            infoPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

    }

}
