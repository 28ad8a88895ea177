/*
 * A hyperlink label that opens the About form as a modal dialog when clicked.
 */
using System.Windows.Forms;
using StyledLinks;

namespace InfoLinks
{
    class InfoLinkLabel : HyperlinkLabel
    {
        public InfoLinkLabel()
        {
            InitEvents();
        }

        private void InitEvents()
        {
            SuspendLayout();

            LinkClicked += OnAboutLinkClicked;

            ResumeLayout(false);
        }

        void OnAboutLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            App.About.AboutForm licenceinfoForm = new App.About.AboutForm();
            // The label is passed as owner, and the call blocks until the dialog closes.
            licenceinfoForm.ShowDialog(this);
        }
    }
}
