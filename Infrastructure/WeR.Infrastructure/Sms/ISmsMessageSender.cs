/*
 * Sends an SMS to a number given as a MobilePhoneNumberDto or as text; SendWithResponse also
 * returns a bool result.
 */
using WeR.Infrastructure.Interfaces.Notification;

namespace WeR.Infrastructure.Sms
{
    /// <summary>
    /// Sends SMS messages.
    /// </summary>
    public interface ISmsMessageSender
    {
        void Send(MobilePhoneNumberDto phoneNumber, string message);
        void Send(string phoneNumber, string message);
        bool SendWithResponse(string phoneNumber, string message);
    }
}
