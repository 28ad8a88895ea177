/*
 * Declares a switch that enables or disables exit controls, plus LmClose.
 */
namespace ExitControls
{
  internal interface IExitControls
  {
    void SetStateExitControls(bool enabled);


    void LmClose();
  }
}
