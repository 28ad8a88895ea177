/*
 * A wizard page that lets the user choose where to save an activation file. Clicking the link
 * opens a save dialog that starts in the folder stored in licence storage. On OK, that folder is
 * updated to the one chosen. The activator then submits the registration to the chosen file and
 * saves the product-key settings. Controls are re-laid out from the theme's hpHhrywbBy spacing
 * unit whenever the page's client size changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using miroTor;
using miroTor.Properties;
using Launcher;
using LicenceActivation;
using LicenceStore;
using Microsoft.Win32;
using ResourceStrings;
using StyledLinks;
using System.ComponentModel;

namespace App.Activation
{
    internal class SaveActivationFilePage : LmPage
    {
        /// <summary>
        /// Activator passed in by the wizard; the save handler uses it to write the file and
        /// persist settings.
        /// </summary>
        private LicenceActivator navHelper;

        private IContainer components;

        private UserControl_DescriptionText userControl_DescriptionText1;

        private UserControl_MessageText userControl_MessageText1;
        private HyperlinkLabel linkLabelEx1;

        internal SaveActivationFilePage(LicenceActivator _navHelper)
        {
            this.components = null;
            this.navHelper = _navHelper;
            this.InitializeComponent();

            //intro text
            this.userControl_DescriptionText1.SetLineCount(2);
            this.userControl_DescriptionText1.SetTextAlignment(ContentAlignment.BottomLeft);
            this.userControl_DescriptionText1.SetText(Resources.WizardPage_SaveActFile_DescText);
            CornerRadius = 20;
        }

        /// <summary>
        /// Tells the wizard that this page is the save-activation-file step.
        /// </summary>
        public override PageType IsPage
        {
            get
            {
                return PageType.SaveActivationFile;
            }
        }

        private void ArrangeControls()
        {
            // Everything is placed in multiples of num; for example, num = 10 puts the description
            // at left 20, top 10, and the link 20 pixels in from the right edge.
            int num = Startup2.GetAppState().GetThemeSettings().hpHhrywbBy;
            this.userControl_DescriptionText1.Left = 2 * num;
            this.userControl_DescriptionText1.Width = base.ClientSize.Width - 4 * num;
            this.userControl_DescriptionText1.Top = num;

            this.linkLabelEx1.Left = base.ClientSize.Width - this.linkLabelEx1.Width - 2 * num;
            // The link's bottom lines up with the description's bottom.
            this.linkLabelEx1.Top = this.userControl_DescriptionText1.Bottom - this.linkLabelEx1.Height;

            // The description is narrowed again after the link is placed, leaving the link's width
            // plus 2*num plus 25 pixels clear on the right.
            this.userControl_DescriptionText1.Width = base.ClientSize.Width - this.userControl_DescriptionText1.Left - this.linkLabelEx1.Width - 2 * num - 25;
            this.userControl_MessageText1.Left = 2 * num;
            this.userControl_MessageText1.Width = base.ClientSize.Width - 4 * num;
            // The message box is pinned num pixels above the bottom edge.
            this.userControl_MessageText1.Top = base.ClientSize.Height - this.userControl_MessageText1.Height - num;
        }

        private void OnSaveLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            List<string> pathToArchive = new List<string>();
            pathToArchive.Add(LicenceStorage.ExpLicInfo);
            string path = LicenceStorage.GetAttributeValue(pathToArchive, LicenceStorage.Path);
            int majorVersion = Environment.OSVersion.Version.Major;
            int minorVersion = Environment.OSVersion.Version.Minor;
            // On Windows 7 (6.1) or later, AutoUpgradeEnabled is turned off so the older dialog
            // style is shown.
            bool flag4 = majorVersion > 6 || (majorVersion == 6 && minorVersion >= 1);
            if (flag4)
            {
                sfd.AutoUpgradeEnabled = false;
            }
            // The dialog starts in the stored folder only if that folder is non-empty and still
            // exists; otherwise it picks its own start folder.
            bool flag5 = path.Length > 0;
            if (flag5)
            {
                bool flag6 = Directory.Exists(path);
                if (flag6)
                {
                    sfd.InitialDirectory = path;
                }
            }
            sfd.FileName = StringTable.Cjvtf0fWIq(29194);
            sfd.Filter = StringTable.Cjvtf0fWIq(29248);
            sfd.FilterIndex = 1;
            sfd.RestoreDirectory = true;
            bool flag7 = sfd.ShowDialog() != DialogResult.OK;
            if (!flag7)
            {
                // The chosen folder is stored first so the next dialog opens there; then the file
                // is written, settings are saved, and any message is hidden.
                LicenceStorage.SetAttributeValue(pathToArchive, LicenceStorage.Path, Path.GetDirectoryName(sfd.FileName));
                this.navHelper.SubmitUserRegistration(sfd.FileName);
                this.navHelper.SaveProductKeySettings();
                this.userControl_MessageText1.Visible = false;
                this.userControl_MessageText1.SetMessage("");
            }
        }

        /// <summary>
        /// Hooked to ClientSizeChanged in InitializeComponent.
        /// </summary>
        private void OnClientSizeChanged(object sender, EventArgs e)
        {
            this.ArrangeControls();
        }

        protected override void Dispose(bool disposing)
        {
            bool flag = disposing && this.components != null;
            if (flag)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the three child controls, applies their resources and colours, and wires the
        /// link-click and resize handlers while layout is suspended.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SaveActivationFilePage));
            this.userControl_DescriptionText1 = new UserControl_DescriptionText();
            this.userControl_MessageText1 = new UserControl_MessageText();
            this.linkLabelEx1 = new HyperlinkLabel();
            base.SuspendLayout();
            resources.ApplyResources(this.userControl_DescriptionText1, StringTable.Cjvtf0fWIq(28278));
            this.userControl_DescriptionText1.Name = StringTable.Cjvtf0fWIq(28278);
            this.userControl_MessageText1.BackColor = Color.FromArgb(255, 234, 170);
            this.userControl_MessageText1.BorderStyle = BorderStyle.FixedSingle;
            resources.ApplyResources(this.userControl_MessageText1, StringTable.Cjvtf0fWIq(29352));
            this.userControl_MessageText1.Name = StringTable.Cjvtf0fWIq(29352);
            this.linkLabelEx1.ActiveLinkColor = Color.FromArgb(253, 253, 253);
            resources.ApplyResources(this.linkLabelEx1, StringTable.Cjvtf0fWIq(29402));
            this.linkLabelEx1.BackColor = Color.FromArgb(90, 90, 90);
            this.linkLabelEx1.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkLabelEx1.LinkColor = Color.FromArgb(253, 253, 253);
            this.linkLabelEx1.Name = StringTable.Cjvtf0fWIq(29402);
            this.linkLabelEx1.TabStop = true;
            this.linkLabelEx1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnSaveLinkClicked);
            base.Controls.Add(this.linkLabelEx1);
            base.Controls.Add(this.userControl_MessageText1);
            base.Controls.Add(this.userControl_DescriptionText1);
            base.Name = StringTable.Cjvtf0fWIq(29436);
            resources.ApplyResources(this, StringTable.Cjvtf0fWIq(24858));
            this.ClientSizeChanged += new EventHandler(this.OnClientSizeChanged);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
