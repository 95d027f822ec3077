/*
 * Init takes the loading parameters of an e-mail configuration; Send returns nothing, while
 * SendWithResponse returns a success flag and an error message. The display name and attachments
 * default to null.
 */
using System.Net.Mail;

namespace WeR.Infrastructure.Configuration.Email
{
    /// <summary>
    /// Sends mail.
    /// </summary>
    public interface IEmailSender
    {
        void Init(EmailServiceConfigurationLoadingParametersBase loadingParameters);
        void Send(string subject, string body, EmailRecipientsDto recipients, string emailDisplayName = null, IEnumerable<Attachment> attachments = null);
        EmailSenderResponseDto SendWithResponse(string subject, string body, EmailRecipientsDto recipients, string emailDisplayName = null, IEnumerable<Attachment> attachments = null);
    }
}
