/*
 * One push token and the action its send response calls for, printable for logs.
 */
namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// The action for one token.
    /// </summary>
    public class PushNotificationResponseActionItemDto
    {
        public PushNotificationResponseActionEnum Action { get; set; }
        public string Token { get; set; }
        public string AdditionalData { get; set; }

        public override string ToString()
        {
            // A null AdditionalData prints as empty, e.g. "Action: DelayPush, Token: t1,
            // AdditionalData: ".
            return $"Action: {Action}, Token: {Token}, AdditionalData: {AdditionalData}";
        }
    }
}
