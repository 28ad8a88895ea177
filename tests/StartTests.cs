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
            state.ApplyResponse(@"C:\miroTor.exe nts=Administrator");
            Assert.Equal(View.VwProductLicences, state.CurrentView);
        }
    }
}
