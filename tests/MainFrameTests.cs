using Launcher;
using Xunit;
using View = miroTor.ViewBase.View;

namespace miroTor.Tests
{
    public class MainFrameTests
    {
        [Fact]
        public void TreeNodesOpenTheirViews()
        {
            using (miroTorMainFrame frame = new miroTorMainFrame())
            {
                ViewBase admin = frame.ShowView(View.VwAdmin);
                Assert.IsType<App.Admin.Views.AdminHeaderView>(admin);
                Assert.IsType<DeactivationView>(frame.ShowView(View.VwDeactivation));
                Assert.IsType<ProductLicenses.ProductLicensesView>(frame.ShowView(View.VwProductLicences));
                Assert.IsType<VwAdminInternetOptions>(frame.ShowView(View.VwInternetOptions));
                // A view is created once and shown again from the frame's cache.
                Assert.Same(admin, frame.ShowView(View.VwAdmin));
                // Views without a case in CreateView are refused.
                Assert.ThrowsAny<System.Exception>(() => frame.ShowView(View.VwActivatationMail));
            }
        }

        [Fact]
        public void AboutShowsTheProcessWidth()
        {
            using (App.About.AboutForm about = new App.About.AboutForm())
            {
                // The version attribute is found by a hidden type name, so the version stays empty.
                string version = string.Format(Properties.Resources.InfoDlgText_VersionShort, "");
                string width = System.Environment.Is64BitProcess ? "36060" : "36082";
                Assert.Equal(version + width, about.Controls.Find("36104", true)[0].Text);
            }
        }
    }
}
