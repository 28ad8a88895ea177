using System.Windows.Forms;
using Microsoft.Win32;
using Launcher;

namespace miroTor
{
    public partial class VwSetupActivation : ViewBase
    {
        /// <summary>
        /// continueLink is null-checked because the activity events can arrive through Invoke at
        /// any point in the view's life.
        /// </summary>
        private void UpdateContinueLink()
        {
            bool _CanContinue = Startup2.GetProductManager().GetActivity().CanContinue();
            if (continueLink != null)
            {
                continueLink.Enabled = _CanContinue;
            } // EndIf
        } // End Method: UpdateContinueLink
        
        /// <summary>
        /// This gives the same result as UpdateContinueLink; it is the target for the refreshed
        /// event.
        /// </summary>
        private void UpdateContinueLinkAfterRefresh()
        {
            bool _CanContinue = Startup2.GetProductManager().GetActivity().CanContinue();
            if (continueLink != null)
            {
                continueLink.Enabled = _CanContinue;
            } // EndIf
        } // End Method: UpdateContinueLinkAfterRefresh
        
        /// <summary>
        /// The parameterless wrapper allows StartPolling to be passed as a MethodInvoker.
        /// </summary>
        private void RestartPolling()
        {
            StartPolling();
        } // End Method: RestartPolling
        
        private void EnableInput()
        {
            SetInputEnabled(true);
        } // End Method: EnableInput
        
        private void DisableInput()
        {
            SetInputEnabled(false);
        } // End Method: DisableInput
    } // End Class: VwSetupActivation
} // End Namespace: miroTor
