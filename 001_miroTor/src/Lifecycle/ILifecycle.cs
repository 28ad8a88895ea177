/*
 * Declares queries for active and enabled state, plus a Reset call.
 */
namespace Lifecycle
{
  internal interface ILifecycle
  {
    bool IsActive();



    bool IsEnabled();

    void Reset();
  }
}
