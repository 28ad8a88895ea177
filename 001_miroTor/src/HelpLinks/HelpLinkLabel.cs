/*
 * A link label with the placeholder caption "_linkHelp" that, when clicked, tries to open the help
 * document found in the installation's Doc folder.
 */
using System.Diagnostics;
using System.Windows.Forms;
using Launcher;
using StyledLinks;

namespace HelpLinks
{
    class HelpLinkLabel : HyperlinkLabel
    {
        public HelpLinkLabel()
        {
            InitializeControls();
        }

        private void InitializeControls()
        {
            SuspendLayout();

            TabStop = true;
            Text = "_linkHelp";

            LinkClicked += OnHelpLinkClicked;

            ResumeLayout(false);
        }

        void OnHelpLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process process = new Process();

            // For example, an install path plus the resource file name gives InstallPath\Doc\
            // followed by that name.
            process.StartInfo.FileName = Startup2.GetConfigProvider().GetInstallPath() + @"\Doc\" + miroTor.Properties.Resources.LM_HelpFile;
            process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
            // If the file cannot be opened, a system error dialog is shown to the user.
            process.StartInfo.ErrorDialog = true;

            try
            {
                process.Start();
            }
            catch
            {
                // Never mind if a help file does not exist...
            }
        }
    }
}
