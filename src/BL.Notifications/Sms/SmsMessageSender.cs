/*
 * Sends SMS messages by publishing them to the service broker's "SMS" publisher proxy, then
 * reports each attempt to every registered ISmsSendingExt. Both Send overloads end in
 * SendWithResponse: the string overload starts it on a background task and drops the result, while
 * SendWithResponse runs in the caller's thread. SendInternal signals failure with a non-empty
 * string, either a fixed text for an unsuccessful broker response or the exception text, and
 * success with an empty string. That string sets the return value, the error flag passed to the
 * extensions and the optional error line in their text.
 */
using PostSharp.Aspects;
using PostSharp.Patterns.Diagnostics;
using System;
using System.Linq;
using System.Threading.Tasks;
using ServiceBroker.Infrastructure.Cache;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.AOP;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.Sms;
using WeR.Infrastructure.Infrastructure.Ioc;

namespace BL.Notifications.Sms;

public class SmsMessageSender : ISmsMessageSender
{
    private readonly IServerMessagePayloadFactory _serverMessagePayloadFactory;
    private readonly IServerMessageBuilder _serverMessageBuilder;
    private readonly Logger _logger = new Logger(typeof(SmsMessageSender), WeRLogicalUnit.Notifications);

    public SmsMessageSender(IServerMessagePayloadFactory serverMessagePayloadFactory,
        IServerMessageBuilder serverMessageBuilder)
    {
        _serverMessagePayloadFactory = serverMessagePayloadFactory;
        _serverMessageBuilder = serverMessageBuilder;
    }

    [Log(AttributePriority = 1)]
    public void Send(MobilePhoneNumberDto phoneNumber, string message)
    {
        // Country code and number are joined with no separator, e.g. "1" and "5550100" give
        // "15550100".
        var phone = $"{phoneNumber.CountryCode}{phoneNumber.PhoneNumber}";
        Send(phone, message);
    }

    [Log(AttributePriority = 1)]
    public void Send(string phoneNumber, string message)
    {
        // The task is neither awaited nor kept, so the caller gets no result and learns of a
        // failure only through logging and the extensions.
        Task.Factory.StartNew(() => SendWithResponse(phoneNumber, message));
    }

    [Log(AttributePriority = 1)]
    public bool SendWithResponse(string phoneNumber, string message)
    {
        var result = SendInternal(phoneNumber, message);
        // New Sms Messages are notified regardless of the outcome of the "Sent" function result.
        NotifyOnNewMessage(phoneNumber, message, result);
        // SendInternal only ever returns string.Empty or a message, so true means the publish
        // succeeded.
        return string.IsNullOrEmpty(result);
    }
    
    [Log(AttributePriority = 1)]
    private string SendInternal(string phoneNumber, string smsMessage)
    {
        try
        {
            var payload = _serverMessagePayloadFactory.Build<ISmsMessagePayload>();
            payload.Message = smsMessage;
            payload.PhoneNumber = phoneNumber;

            var serverMessage = _serverMessageBuilder.Build(payload);

            // The using declaration disposes the proxy on every exit, including the failure return
            // and a thrown exception.
            using var smsProxy = ServiceBrokerCache.Instance.GetPublisherProxy("SMS");

            // Blocking on .Result wraps any task failure in an AggregateException, which the catch
            // below turns into the returned error text.
            var responses = smsProxy.Publish(serverMessage).Result;
            // A single unsuccessful response fails the whole send, while an empty response list
            // counts as success.
            if (responses.Any(o => o.IsSuccessResponse() == false))
            {
                return $"Message publish for SMS message failed.";
            }
        }
        catch (Exception ex)
        {
            _logger.Error(ex, nameof(SendInternal),phoneNumber, smsMessage);
            return ex.ToString();
        }

        return string.Empty;
    }

    [Log(AttributePriority = 1)]
    [SuppressException]
    private void NotifyOnNewMessage(string phoneNumber, string smsMessage, string errorMessage)
    {
        var smsData = FormatSmsDataToString(phoneNumber, smsMessage, errorMessage);
        // Parallel.ForEach runs the extensions in no set order and returns only after all of them
        // finish.
        Parallel.ForEach(IocManager.Instance.ResolveAll<ISmsSendingExt>(), ext =>
        {
            ext.OnNewMessageSent(smsData, !string.IsNullOrEmpty(errorMessage));
        });
    }
    
    [Log(AttributePriority = 1)]
    private string FormatSmsDataToString(string phoneNumber, string smsMessage, string errorMessage)
    {
        var sb = new System.Text.StringBuilder();
        sb.AppendLine($"PhoneNumber: {phoneNumber}");
        sb.AppendLine($"SmsMessage: {smsMessage}");
        // A successful send therefore produces just the phone and message lines.
        if (!string.IsNullOrEmpty(errorMessage))
        {
            sb.AppendLine($"ErrorMessage: {errorMessage}");
        }
        return sb.ToString();
    }
}
