using Launcher;
using Xunit;
using View = miroTor.ViewBase.View;

namespace miroTor.Tests
{
    public class StartTests
    {
        [Fact]
        public void CommandLineChoosesTheStartView()
        {
            Activation.ActivationState state = Startup2.GetAppState().GetServiceSettings();
            state.ApplyResponse(@"C:\miroTor.exe&nts=Administrator");
            Assert.Equal(View.VwAdmin, state.CurrentView);
            // The activation wizard opens in the web activation view that hosts it.
            state.ApplyResponse(@"C:\miroTor.exe&nts=ActivationWizard");
            Assert.Equal(View.VwProdActiv_Web, state.CurrentView);
            // The first segment still holds the program path, so a parameter counts only after &.
            state.ApplyResponse(@"C:\miroTor.exe nts=Administrator");
            Assert.Equal(View.VwProductLicences, state.CurrentView);
        }

        [Fact]
        public void ActivationRequestOnTheCommandLine()
        {
            Activation.ActivationState state = Startup2.GetAppState().GetServiceSettings();
            state.ApplyResponse("miroTor.exe&act=tst|100-5-2");
            Assert.Equal(Activation.ActivationState.LicenceKind.TstWebAct, state.Kind);
            Assert.Equal(Activation.ActivationState.ActivationMode.FirstPhase, state.Mode);
            Assert.Equal(View.VwProdActiv_Web, state.CurrentView);
            Assert.Equal(new[] { 100, 5, 2 }, new[] { state.Entries[0].Year, state.Entries[0].Month, state.Entries[0].Day });

            state.ApplyResponse("miroTor.exe&act=set|100-5-2");
            Assert.Equal(View.SelectDialog, state.CurrentView);

            // An unknown kind or a product id of 0 resets the request.
            state.ApplyResponse("miroTor.exe&act=xyz|100-5-2");
            Assert.Null(state.Entries);
            Assert.Equal(Activation.ActivationState.ActivationMode.Initial, state.Mode);
            state.ApplyResponse("miroTor.exe&act=set|0-5-2");
            Assert.Null(state.Entries);
        }

        [Fact]
        public void SetupActivationLoadsItsSetupFile()
        {
            string path = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(path, "[Release]\nName=Setup\n");
            Activation.ActivationState state = Startup2.GetAppState().GetServiceSettings();
            state.ApplyResponse("miroTor.exe&wwz=" + path);
            Assert.Equal(View.VwSetupActivation, state.CurrentView);
            Assert.Equal(Activation.ActivationState.ActivationMode.TestWebActivation, state.Mode);
            Licensing3.LicenseManager2 setup = Startup2.GetProductManager().GetNetworkService();
            Assert.Equal(path, setup.FilePath);
            Assert.Equal(0, setup.ErrorCode);
            // A change of the setup before its page is shown is left to the page's Load.
            new miroTor.LmPage_SetupProducts();
            setup.RecalculateAndNotify();
            System.IO.File.Delete(path);
        }
    }
}
