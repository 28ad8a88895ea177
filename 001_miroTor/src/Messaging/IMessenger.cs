/*
 * Declares one method that shows message text at a chosen MessageDestination.
 */
using Messaging;

namespace Messaging
{
  internal interface IMessenger
  {

    void ShowMessage(string msgText, MessageDestination msgDest);
  }
}
