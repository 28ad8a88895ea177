/*
 * Public callback with one method for refreshing wizard controls.
 */
namespace miroTor
{
  public interface IWizardCB
  {
    void UpdateWizardControls();
  }
}
