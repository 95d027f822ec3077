/*
 * Implements IEmailSendingExt by writing each sent mail's data string as an Info entry tagged
 * OnNewMessageSent, under the Notifications logical unit.
 */
using WeR.Infrastructure.Configuration.Email;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.Notifications.Configuration.Ext;

public class EmailSendingLoggingExt : IEmailSendingExt
{
    private readonly Logger _logger = new(typeof(EmailSendingLoggingExt), WeRLogicalUnit.Notifications);

    #region IEMailSendingExt members

    public void OnNewMessageSent(string mailData)
    {
        _logger.Info("OnNewMessageSent", mailData);
    }

    #endregion
}
