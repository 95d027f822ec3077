/*
 * Builds an HTML, UTF-8 email from a subject, body, recipient lists and optional attachments,
 * sends it over SMTP, then passes a string form of the sent message to every registered
 * IEmailSendingExt. Send queues this work on a background task and returns at once.
 * SendWithResponse runs it on the caller's thread and turns any exception into a failure response.
 * Both go through SendInternal, which reads SMTP settings that the EmailConfiguration property
 * loads on first use with the parameters given to Init, so Init has to be called before the first
 * send.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Threading.Tasks;
using WeR.Infrastructure.AOP;
using WeR.Infrastructure.Configuration.Email;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.Notifications.Configuration
{
    public class EmailSender : IEmailSender
    {
        /// <summary>
        /// Static, so one lock serves every instance, though each instance caches its own
        /// configuration.
        /// </summary>
        private static readonly object Locker = new object();

        private readonly IEmailConfigurationLoader _configurationLoader;

        /// <summary>
        /// Null until first read through EmailConfiguration; after that it is kept for the life of
        /// the instance.
        /// </summary>
        private EmailServiceConfigurationDto _emailConfiguration;
        private EmailServiceConfigurationLoadingParametersBase _configurationLoadingParameters;

        private readonly Logger _logger = new Logger(typeof(EmailSender), WeRLogicalUnit.Emails);

        public EmailSender(IEmailConfigurationLoader configurationLoader)
        {
            _configurationLoader = configurationLoader;
        }

        [BaseMethodAspect(LogicalUnit = WeRLogicalUnit.Emails)]
        public void Send(string subject, string body, EmailRecipientsDto recipients, string emailDisplayName = null, IEnumerable<Attachment> attachments = null)
        {
            // The started task is not awaited, so the caller gets no result and an exception
            // thrown while sending does not reach it.
            Task.Factory.StartNew(() => { SendNoResponse(subject, body, recipients, emailDisplayName, attachments); });
        }

        [BaseMethodAspect(LogicalUnit = WeRLogicalUnit.Emails)]
        private void SendNoResponse(string subject, string body, EmailRecipientsDto recipients, string emailDisplayName, IEnumerable<Attachment> attachments)
        {
            SendInternal(subject, body, recipients, emailDisplayName, attachments);
        }

        [BaseMethodAspect(LogicalUnit = WeRLogicalUnit.Emails)]
        public EmailSenderResponseDto SendWithResponse(string subject, string body, EmailRecipientsDto recipients, string emailDisplayName = null, IEnumerable<Attachment> attachments = null)
        {
            // Starts as success and only the catch below changes it. The response is therefore
            // successful exactly when SendInternal returns without throwing, and that includes
            // exceptions from the extensions notified after the SMTP send.
            EmailSenderResponseDto response = new EmailSenderResponseDto { Success = true };

            try
            {
                SendInternal(subject, body, recipients, emailDisplayName, attachments);
            }
            catch (Exception e)
            {
                _logger.Error(e, "SendWithResponse", subject, body, recipients, emailDisplayName, attachments);
                response.Success = false;
                // ToString keeps the exception type, message and stack trace, including inner
                // exceptions.
                response.ErrorMessage = e.ToString();
            }

            return response;
        }

        [BaseMethodAspect(LogicalUnit = WeRLogicalUnit.Emails)]
        public void Init(EmailServiceConfigurationLoadingParametersBase loadingParameters)
        {
            // Only affects the configuration if called before EmailConfiguration is first read;
            // once loaded, the cached value is used and later calls change nothing.
            _configurationLoadingParameters = loadingParameters;
        }

        [BaseMethodAspect(LogicalUnit = WeRLogicalUnit.Emails)]
        private void SendInternal(string subject, string body, EmailRecipientsDto recipients, string emailDisplayName, IEnumerable<Attachment> attachments)
        {
            Encoding messageEncoding = Encoding.UTF8;
            using (MailMessage emailMessage = new MailMessage())
            {
                try
                {
                    // Without a display name the address is used alone; otherwise the name is
                    // encoded as UTF-8, like the subject and body.
                    MailAddress from = string.IsNullOrWhiteSpace(emailDisplayName)
                        ? new MailAddress(EmailConfiguration.SenderEmailAddress)
                        : new MailAddress(EmailConfiguration.SenderEmailAddress, emailDisplayName, messageEncoding);

                    emailMessage.From = from;

                    FillRecipientList(emailMessage, recipients);

                    emailMessage.SubjectEncoding = messageEncoding;
                    emailMessage.BodyEncoding = messageEncoding;

                    emailMessage.Subject = subject;
                    emailMessage.Body = body;
                    emailMessage.IsBodyHtml = true;

                    if (attachments != null)
                    {
                        foreach (Attachment attachment in attachments)
                        {
                            emailMessage.Attachments.Add(attachment);
                        }
                    }

                    // Order matters: extensions are notified and SaveMailFile runs only after the
                    // SMTP send returns, so a failed send notifies no one.
                    SendMessage(emailMessage);

                    NotifyOnNewEmail(emailMessage);

                    SaveMailFile(emailMessage);
                }
                finally
                {
                    // The attachments come from the caller but are disposed here whether or not
                    // sending succeeded, so the caller must not reuse them after the call.
                    foreach (Attachment attachment in emailMessage.Attachments)
                    {
                        attachment.Dispose();
                    }
                    emailMessage.Attachments.Dispose();
                }
            }
        }

        [BaseMethodAspect(LogicalUnit = WeRLogicalUnit.Emails, LogOutput = false)]
        private void SaveMailFile(MailMessage emailMessage)
        {
        }

        [BaseMethodAspect(LogicalUnit = WeRLogicalUnit.Emails, LogOutput = false)]
        private void NotifyOnNewEmail(MailMessage emailMessage)
        {
            string emailAsString = emailMessage.GetMailMessageToString();
            // All extensions are resolved on every send and run in parallel. If any of them
            // throws, Parallel.ForEach raises an AggregateException after the loop, which
            // propagates out of SendInternal even though the mail was already sent.
            Parallel.ForEach(IocManager.Instance.ResolveAll<IEmailSendingExt>(), ext =>
            {
                ext.OnNewMessageSent(emailAsString);
            });
        }

        [BaseMethodAspect(LogicalUnit = WeRLogicalUnit.Emails)]
        private void SendMessage(MailMessage emailMessage)
        {
            // A new client is built for each message from the cached settings and disposed after
            // the send.
            using (SmtpClient smtpClient = new SmtpClient(EmailConfiguration.SmtpHostName, EmailConfiguration.SmtpPortNumber))
            {
                smtpClient.Credentials = new NetworkCredential(EmailConfiguration.SmtpUserName, EmailConfiguration.SmtpPassword);
                smtpClient.EnableSsl = EmailConfiguration.EmailWithSsl;
                smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
                smtpClient.Send(emailMessage);
            }
        }

        [BaseMethodAspect(LogicalUnit = WeRLogicalUnit.Emails)]
        private void FillRecipientList(MailMessage mailMessage, EmailRecipientsDto recipients)
        {
            FillRecipientList(mailMessage.To, recipients.To);
            FillRecipientList(mailMessage.CC, recipients.Cc);
            FillRecipientList(mailMessage.Bcc, recipients.Bcc);
        }

        [BaseMethodAspect(LogicalUnit = WeRLogicalUnit.Emails)]
        private void FillRecipientList(MailAddressCollection addressCollection, List<string> recipients)
        {
            if (recipients == null)
            {
                return;
            }
            foreach (string recipient in recipients.Where(o => !string.IsNullOrWhiteSpace(o)).Select(o => o.Trim()))
            {
                addressCollection.Add(new MailAddress(recipient));
            }
        }

        [BaseMethodAspect(LogicalUnit = WeRLogicalUnit.Common)]
        private EmailServiceConfigurationDto EmailConfiguration
        {
            get
            {
                lock (Locker)
                {
                    // Loads once under the lock so that concurrent first sends from background
                    // tasks do not both call the loader; if Init was never called, the loader
                    // receives null parameters.
                    return _emailConfiguration ?? (_emailConfiguration = _configurationLoader.LoadBy(_configurationLoadingParameters));
                }
            }
        }
    }
}
