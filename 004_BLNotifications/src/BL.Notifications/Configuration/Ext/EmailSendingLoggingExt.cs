using ElraRa.Infrastructure.Configuration.Email;
using ElraRa.Infrastructure.Logging;
using ElraRa.Infrastructure.Logging.Entites;

namespace BL.Notifications.Configuration.Ext;

public class EmailSendingLoggingExt : IEmailSendingExt
{
    private readonly Logger _logger = new(typeof(EmailSendingLoggingExt), ElraRaLogicalUnit.Notifications);

    #region IEMailSendingExt members

    public void OnNewMessageSent(string mailData)
    {
        _logger.Info("OnNewMessageSent", mailData);
    }

    #endregion
}
