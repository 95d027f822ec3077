using PostSharp.Patterns.Diagnostics;
using ElraRa.Infrastructure.Logging;
using ElraRa.Infrastructure.Logging.Entites;
using ElraRa.Infrastructure.Sms;

namespace BL.Notifications.Sms.Ext;

public class SmsSendingLoggingExt : ISmsSendingExt
{
    private readonly Logger _logger = new Logger(typeof(SmsSendingLoggingExt), ElraRaLogicalUnit.Notifications);

    [Log(AttributePriority = 1)]
    public void OnNewMessageSent(string message, bool isError)
    {
        _logger.Info(nameof(OnNewMessageSent), message, extraDescription: $"IsError= {isError}");
    }
}
