/*
 * A wizard page that lets the user pick a signed deactivation XML file and loads the licences it
 * lists into the shared LicenceActivator. Clicking the link first resets the activator's message,
 * path, licence list and loaded flag, then shows a file dialog and verifies the XML signature. It
 * then reads the fingerprint and connection type from the licences node and builds one ProductNode
 * per store entry, with an HTML-style summary. DoUpdate copies the activator's message and path
 * into the label and text box. NotifyWizard runs after every attempt, whether it is cancelled,
 * fails or succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace miroTor
{
    public class LmPage_LoadDeactivationFile : LmPage
    {
        /// <summary>
        /// Shared with the wizard. This page writes MessageText, LicenceFilePath, Fingerprint,
        /// ConnectionType, IsLicenceLoaded and the licence list into it.
        /// </summary>
        private LicenceActivation.LicenceActivator LmEx;

        internal LmPage_LoadDeactivationFile(LicenceActivation.LicenceActivator LicOrder)
        {
            this.components = null;
            this.LmEx = LicOrder;
            this.InitializeComponent();
            this.LabelActInfo.ForeColor = Launcher.Startup2.GetAppState().GetTheme().GetAccentTint();
            this.LabelActInfo.Font = Launcher.Startup2.GetAppState().GetTheme().GetTextFont();
            // The description is two lines anchored bottom-left, and the layout handler aligns the
            // link's bottom edge with the description's bottom edge.
            this.userControl_DescriptionText1.SetLineCount(2);
            this.userControl_DescriptionText1.SetTextAlignment(ContentAlignment.BottomLeft);
            this.userControl_DescriptionText1.SetText(Properties.Resources.DescText_ImpDeActFile);
            this.CornerRadius = 20;
            this.panelCmd.GradientAngle = 0;
        }

        public override PageType IsPage => PageType.LoadDeactivationFile;

        /// <summary>
        /// SizeChanged adapter; the layout itself is in the parameterless overload.
        /// </summary>
        private void LmPage_LoadDeactivationFile_SizeChanged(object sender, EventArgs e) => this.LmPage_LoadDeactivationFile_SizeChanged();

        /// <summary>
        /// Lays out everything from the theme spacing S. With S = 20 and a 600-wide client, the
        /// description and panel start at left 20 and the panel is 560 wide. The link sits at 600
        /// minus its width minus 40. The info label starts 8px below the panel at left 40, is 520
        /// wide, and stops 20px above the bottom.
        /// </summary>
        private void LmPage_LoadDeactivationFile_SizeChanged()
        {
            int fAutorun = Launcher.Startup2.GetAppState().GetTheme().Spacing;
            this.userControl_DescriptionText1.Left = fAutorun;
            this.userControl_DescriptionText1.Width = this.ClientSize.Width - 4 * fAutorun;
            this.userControl_DescriptionText1.Top = fAutorun / 2;
            this.panelCmd.Left = fAutorun;
            this.panelCmd.Width = this.ClientSize.Width - 2 * fAutorun;
            this.panelCmd.Top = this.userControl_DescriptionText1.Bottom + fAutorun / 2;
            this.linkLabel1.Left = this.ClientSize.Width - this.linkLabel1.Width - 2 * fAutorun;
            // Replaces the width set above now that the link's left edge is known, so the
            // description ends where the link begins.
            this.userControl_DescriptionText1.Width = this.linkLabel1.Left - this.userControl_DescriptionText1.Left;
            this.linkLabel1.Top = this.userControl_DescriptionText1.Bottom - this.linkLabel1.Height;
            // Stretches the path box across the panel from its designer left offset, leaving a
            // 20px right margin.
            this.TxtAccessInfo.Width = this.panelCmd.Width - this.TxtAccessInfo.Left -20;
            this.LabelActInfo.Top = this.panelCmd.Bottom + 8;
            this.LabelActInfo.Left = 2 * fAutorun;
            this.LabelActInfo.Width = this.ClientSize.Width - 4 * fAutorun;
            this.LabelActInfo.Height = this.ClientSize.Height - this.LabelActInfo.Top - fAutorun;
        }

        /// <summary>
        /// Copies the activator's current message and file path into the controls. The click
        /// handler calls it after a signature error and after a successful load.
        /// </summary>
        internal override void DoUpdate()
        {
            LabelActInfo.Text = LmEx.MessageText;
            TxtAccessInfo.Text = LmEx.LicenceFilePath;
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Each step of this handler logs its own event code, so the log shows the last step
            // reached. Exception messages are logged with code -1.
            Launcher.Startup2.LogEvent(1509, "");
            // Clears the previous result before anything else, so a cancel or failure never shows
            // an earlier file's path or message.
            LmEx.MessageText = "";
            LmEx.LicenceFilePath = "";
            try
            {
                // Every path through the body ends in break, so it runs at most once. Break works
                // as an early exit that still reaches NotifyWizard.
                while (true)
                {
                    LabelActInfo.Text = "";
                    // Empties the licence list and clears the loaded flag, so they only become
                    // filled and true on a complete successful load.
                    LmEx.LicenceStore.Licences.Clear();
                    LmEx.IsLicenceLoaded = false;
                    OpenFileDialog fd = new OpenFileDialog();
                    List<string> argRelPath = new List<string>();
                    // The last used deactivation folder is stored under the LoadLicInfo element,
                    // in the DeacPath attribute.
                    argRelPath.Add(LicenceStore.LicenceStorage.LoadLicInfo);
                    string config = LicenceStore.LicenceStorage.GetAttributeValue(argRelPath, LicenceStore.LicenceStorage.DeacPath);
                    int ver_major = Environment.OSVersion.Version.Major;
                    int ver_minor = Environment.OSVersion.Version.Minor;
                    // On Windows version 6.1 and later, this turns off AutoUpgradeEnabled, which
                    // makes the dialog use the older common-dialog style.
                    if (ver_major > 6 || (ver_major == 6 && ver_minor >= 1))
                    {
                        fd.AutoUpgradeEnabled = false;
                    }
                    // An empty stored path, or a folder that no longer exists, leaves the dialog
                    // at its default folder.
                    if (config.Length > 0 && Directory.Exists(config))
                    {
                        fd.InitialDirectory = config;
                    }
                    fd.FileName = "";
                    fd.Filter = Properties.Resources.Filter_ImportDeactFile;
                    fd.FilterIndex = 1;
                    // RestoreDirectory puts the process's current directory back after the dialog
                    // closes.
                    fd.RestoreDirectory = true;
                    // Cancelling ends the attempt with everything still reset.
                    if (fd.ShowDialog() != DialogResult.OK)
                    {
                        break;
                    }
                    // The path is kept even if loading or verification fails later, so DoUpdate
                    // can show which file was tried.
                    LmEx.LicenceFilePath = fd.FileName;
                    LmEx.Fingerprint = "";
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, external resources referenced by the file are not fetched
                    // while it is parsed.
                    doc.XmlResolver = null;
                    doc.Load(LmEx.LicenceFilePath);
                    Launcher.Startup2.LogEvent(1511, "");

                    try
                    {
                        // Signature failures arrive as CodecException. Any other exception goes to
                        // the outer handler, which only logs it.
                        XmlCrypto.CryptoHelper.VerifyXmlSignature(ref doc);
                    }
                    catch (CodecErrors.CodecException codecException)
                    {
                        // Known failure kinds map to localized messages, and any other kind shows
                        // the exception's own message.
                        switch (codecException.kind)
                        {
                            case CodecErrors.CodecException.ErrorKind.KeyImportFailed:
                                {
                                    LmEx.MessageText = Properties.Resources.ErrMsg_ImportKey;
                                    break;
                                }
                            case CodecErrors.CodecException.ErrorKind.SignatureMissing:
                                {
                                    LmEx.MessageText = Properties.Resources.ErrMsg_SignaturMissing;
                                    break;
                                }
                            case CodecErrors.CodecException.ErrorKind.SignatureInvalid:
                                {
                                    LmEx.MessageText = Properties.Resources.ErrMsg_Signatur;
                                    break;
                                }
                            default:
                                {
                                    LmEx.MessageText = codecException.Message;
                                    break;
                                }
                        }
                        Launcher.Startup2.LogEvent(-1, "XmlDocument.Load " + codecException.Message);
                        this.DoUpdate();
                        break;
                    }
                    // The folder is remembered only after the signature has been accepted, and the
                    // next dialog opens there.
                    LicenceStore.LicenceStorage.SetAttributeValue(argRelPath, LicenceStore.LicenceStorage.DeacPath, Path.GetDirectoryName(LmEx.LicenceFilePath));
                    // Without a licences element the attempt ends after logging, with no message
                    // and IsLicenceLoaded still false.
                    XmlNode node = doc.DocumentElement.SelectSingleNode(LicenseResources.ResourceNames.Licences);
                    if (node == null)
                    {
                        Launcher.Startup2.LogEvent(1512, "");
                        break;
                    }
                    else
                    {
                        Launcher.Startup2.LogEvent(1515, "");

                        try
                        {
                            // A missing FP attribute makes the indexer return null, so .Value
                            // throws. The catch logs it and ends the attempt.
                            LmEx.Fingerprint = node.Attributes[Licensing5.LicensingKeys.ProductInfoKeys.FP].Value;
                        }
                        catch (Exception exception1)
                        {
                            Exception exception = exception1;
                            Launcher.Startup2.LogEvent(-1, "XmlDocument.Load " + exception.Message);
                            break;
                        }
                        Launcher.Startup2.LogEvent(1516, "");

                        try
                        {
                            LmEx.ConnectionType = node.Attributes[Licensing5.LicensingKeys.ProductInfoKeys.FPS].Value;
                        }
                        catch (Exception exception3)
                        {
                            Exception exception2 = exception3;
                            Launcher.Startup2.LogEvent(-1, "XmlDocument.Load " + exception2.Message);
                            break;
                        }
                        XmlNodeList nodeLst = node.SelectNodes(LicenseResources.ResourceNames.GetStoreRoot());
                        if (nodeLst == null)
                        {
                            Launcher.Startup2.LogEvent(1513, "");
                            break;
                        }
                        else
                        {
                            string info = "";
                            for (int i = 0; i < nodeLst.Count; i++)
                            {
                                // Each node is added to the store before its attributes are read.
                                // If a required attribute is missing, the partly filled node stays
                                // in the list and the outer handler catches the exception.
                                ProductTree.ProductNode xLic = new ProductTree.ProductNode();
                                xLic.StateFlags |= 0x1000u;
                                LmEx.LicenceStore.Licences.Add(xLic);
                                // LN, FP, FPS, Name and the two version attributes are required. A
                                // missing one throws on .Value, and int.Parse throws on text that
                                // is not numeric.
                                xLic.Note = nodeLst[i].Attributes[Licensing5.LicensingKeys.ProductInfoKeys.LN].Value;
                                xLic.Checksum = nodeLst[i].Attributes[Licensing5.LicensingKeys.ProductInfoKeys.FP].Value;
                                xLic.FPS = nodeLst[i].Attributes[Licensing5.LicensingKeys.ProductInfoKeys.FPS].Value;
                                xLic.m_Name = nodeLst[i].Attributes[Licensing5.LicensingKeys.ProductInfoKeys.Name].Value;
                                xLic.Month = int.Parse(nodeLst[i].Attributes[LicensingCore.LicenseSettings.MajorVersion].Value);
                                xLic.Day = int.Parse(nodeLst[i].Attributes[LicensingCore.LicenseSettings.SubVersion].Value);
                                xLic.Reference = "";

                                // SN and the edition attribute are optional and default to empty
                                // strings.
                                try
                                {
                                    if (nodeLst[i].Attributes[Licensing5.LicensingKeys.ProductInfoKeys.SN] != null)
                                    {
                                        xLic.Reference = nodeLst[i].Attributes[Licensing5.LicensingKeys.ProductInfoKeys.SN].Value;
                                    }
                                }
                                catch
                                {
                                }

                                xLic.Caption = "";

                                try
                                {
                                    if (nodeLst[i].Attributes[Licensing5.LicensingKeys.ProductInfoKeys.ProductEdition()] != null)
                                    {
                                        xLic.Caption = nodeLst[i].Attributes[Licensing5.LicensingKeys.ProductInfoKeys.ProductEdition()].Value;
                                    }
                                }
                                catch
                                {
                                }
                                // For example, the name "Tool" with Month 5 and Day 2 gives "Tool
                                // 5.(2", which the resource format combines with the note.
                                string name = xLic.m_Name + " " + xLic.Month.ToString() + ".(" + xLic.Day.ToString();
                                // Each licence adds a "<br />" line. When there is a reference it
                                // also adds ".<br />" plus the reference, and the entry ends with
                                // "</li>".
                                info = info + "<br />" + string.Format(Properties.Resources.WebDeactMsgText_DeactExtProdInfo, name, xLic.Note);
                                if (xLic.Reference.Length > 0)
                                {
                                    info = info + ".<br />" + xLic.Reference;
                                }
                                info = info + "</li>";
                            }
                            // Puts the collected entries into the overall deactivation message.
                            LmEx.MessageText = string.Format(Properties.Resources.WebDeactMsgText_DeactLicences, info);
                            Launcher.Startup2.LogEvent(1514, "");
                            // Set only here, after every listed licence was parsed, and the page
                            // reports the result through DoUpdate.
                            LmEx.IsLicenceLoaded = true;
                            this.DoUpdate();
                            break;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Catches failures from Load, attribute reads and number parsing. It only logs
                // them, so the label keeps whatever was set before.
                Launcher.Startup2.LogEvent(-1, "XmlDocument.Load " + exception.Message);
            }
            // Runs after every outcome so the wizard can re-read IsLicenceLoaded and the
            // activator's other state.
            this.NotifyWizard();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LmPage_LoadDeactivationFile));
            this.userControl_DescriptionText1 = new UserControl_DescriptionText();
            this.panelCmd = new BorderlessPanels.BorderlessPanel();
            this.TxtAccessInfo = new TextBoxes.StyledTextBox();
            this.ButtonImport = new Labels.StyledLabel();
            this.LabelActInfo = new System.Windows.Forms.Label();
            this.linkLabel1 = new StyledLinks.HyperlinkLabel();
            this.panelCmd.SuspendLayout();
            this.SuspendLayout();
            // 
            // userControl_DescriptionText1
            // 
            resources.ApplyResources(this.userControl_DescriptionText1, "userControl_DescriptionText1");
            this.userControl_DescriptionText1.Name = "userControl_DescriptionText1";
            // 
            // panelCmd
            // 
            resources.ApplyResources(this.panelCmd, "panelCmd");
            this.panelCmd.BackColor = System.Drawing.Color.Transparent;
            this.panelCmd.Controls.Add(this.TxtAccessInfo);
            this.panelCmd.Controls.Add(this.ButtonImport);
            this.panelCmd.Name = "panelCmd";
            // 
            // TxtAccessInfo
            // 
            resources.ApplyResources(this.TxtAccessInfo, "TxtAccessInfo");
            this.TxtAccessInfo.ForeColor = System.Drawing.Color.Black;
            this.TxtAccessInfo.Name = "TxtAccessInfo";
            this.TxtAccessInfo.ReadOnly = true;
            // 
            // ButtonImport
            // 
            resources.ApplyResources(this.ButtonImport, "ButtonImport");
            this.ButtonImport.ImageKey = global::miroTor.Properties.Resources.String2;
            this.ButtonImport.Name = "ButtonImport";
            // 
            // LabelActInfo
            // 
            resources.ApplyResources(this.LabelActInfo, "LabelActInfo");
            this.LabelActInfo.ImageKey = global::miroTor.Properties.Resources.String2;
            this.LabelActInfo.Name = "LabelActInfo";
            // 
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(253)))), ((int)(((byte)(253)))));
            this.linkLabel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            this.linkLabel1.ImageKey = global::miroTor.Properties.Resources.String2;
            this.linkLabel1.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabel1.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(253)))), ((int)(((byte)(253)))));
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // LmPage_LoadDeactivationFile
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.LabelActInfo);
            this.Controls.Add(this.userControl_DescriptionText1);
            this.Controls.Add(this.panelCmd);
            this.Name = "LmPage_LoadDeactivationFile";
            this.SizeChanged += new System.EventHandler(this.LmPage_LoadDeactivationFile_SizeChanged);
            this.panelCmd.ResumeLayout(false);
            this.panelCmd.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components;
        private UserControl_DescriptionText userControl_DescriptionText1;
        private BorderlessPanels.BorderlessPanel panelCmd;
        private TextBoxes.StyledTextBox TxtAccessInfo;
        private Labels.StyledLabel ButtonImport;
        private Label LabelActInfo;
        /// <summary>
        /// The link that starts the import, through linkLabel1_LinkClicked.
        /// </summary>
        private StyledLinks.HyperlinkLabel linkLabel1;
    }
}
