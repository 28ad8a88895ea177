/*
 * Accepts notices and alerts, each carrying an int code and text.
 */
namespace Notifications
{
  internal interface INotificationSink
  {
    void PostNotice(int code, string text);
    void PostAlert(int code, string text);
  }
}
