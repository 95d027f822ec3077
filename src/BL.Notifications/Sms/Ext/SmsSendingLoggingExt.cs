/*
 * Receives the text of each SMS send reported by SmsMessageSender and writes it to the
 * Notifications log.
 */
using PostSharp.Patterns.Diagnostics;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.Sms;

namespace BL.Notifications.Sms.Ext;

public class SmsSendingLoggingExt : ISmsSendingExt
{
    private readonly Logger _logger = new Logger(typeof(SmsSendingLoggingExt), WeRLogicalUnit.Notifications);

    [Log(AttributePriority = 1)]
    public void OnNewMessageSent(string message, bool isError)
    {
        // Every entry is logged at Info level; isError is recorded only in the extra description.
        _logger.Info(nameof(OnNewMessageSent), message, extraDescription: $"IsError= {isError}");
    }
}
