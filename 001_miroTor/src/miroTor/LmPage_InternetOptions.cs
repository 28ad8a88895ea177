namespace miroTor
{
    using System.Windows.Forms;

    /// <summary>
    /// The internet proxy options as the page of the setup's proxy dialog: the administration
    /// view VwAdminInternetOptions, whose apply link saves. The dialog reads no result, so the
    /// page needs no buttons of its own and _Ok changes nothing.
    /// </summary>
    internal class LmPage_InternetOptions : LmPage
    {
        private VwAdminInternetOptions optionsView;

        internal LmPage_InternetOptions(bool _Ok)
        {
            optionsView = new VwAdminInternetOptions();
            optionsView.Dock = DockStyle.Fill;
            optionsView.Visible = true;
            this.Controls.Add(optionsView);
        }

        internal override bool CanSwitch()
        {
            return optionsView.CanSwitch();
        }
    }
}
