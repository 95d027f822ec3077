/*
 * Declares shared notification types: push response outcomes, mail callback signatures and a retry
 * holder.
 */
using System.Net.Mail;
namespace BL.Notifications.Push
{
  internal enum PushyServerResponseTypesEnum
  {
    Success,
    Error
  }
}
namespace BL.Notifications.AlertNotificationMessages
{
  public delegate void SendMailFailedEventHandler(MailMessage message);
  public delegate void TemplateCallbackHandler(MailTemplate template, MailMessage message);
  /// <summary>
  /// Being a struct, each copy keeps its own RetriesLeft; changing a copy leaves the original
  /// unchanged.
  /// </summary>
  public struct RetryObject
  {
    public int RetriesLeft;
    public object ObjectToRetry;
  }
}
