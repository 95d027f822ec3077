/*
 * Renders a MailMessage as plain multi-line text: one line each for sender, To, Cc, Bcc, subject,
 * HTML flag and body, then a numbered block per attachment. A private helper builds the attachment
 * block, and the caller adds a count header only when that block holds non-whitespace text.
 */
using System.Net.Mail;
using System.Text;

namespace BL.Notifications.Configuration;

internal static class MailMessageExt
{
    public static string GetMailMessageToString(this MailMessage mailMessage)
    {
        // A null message yields an empty string rather than throwing.
        if (mailMessage == null)
        {
            return string.Empty;
        }

        var sb = new StringBuilder();

        sb.AppendLine($"From: {mailMessage.From.ToString()}");
        sb.AppendLine($"To: {mailMessage.To.ToString()}");
        sb.AppendLine($"Cc: {mailMessage.CC.ToString()}");
        sb.AppendLine($"Bcc: {mailMessage.Bcc.ToString()}");
        sb.AppendLine($"Subject: {mailMessage.Subject}");
        sb.AppendLine($"IsBodyHtml: {mailMessage.IsBodyHtml.ToString()}");
        sb.AppendLine($"Body: {mailMessage.Body}");

        var attachmentString = GetAttachmentsString(mailMessage.Attachments);

        // An empty attachment collection gives an empty string, so no header or attachment lines
        // are written.
        if (!string.IsNullOrWhiteSpace(attachmentString))
        {
            sb.AppendLine($"Message Has {mailMessage.Attachments.Count} Attachments");
            sb.AppendLine(attachmentString);
        }

        return sb.ToString();
    }

    private static string GetAttachmentsString(AttachmentCollection attachmentCollection)
    {
        var sb = new StringBuilder();

        if (attachmentCollection != null)
        {
            // Numbering starts at 1, so two attachments print as #1 and #2.
            var attachmentCount = 1;
            foreach (Attachment attachment in attachmentCollection)
            {
                sb.AppendLine($"Attachment #{attachmentCount}");
                sb.AppendLine($"Name: {attachment.Name}");
                sb.AppendLine($"ContentType: {attachment.ContentType.ToString()}");
                attachmentCount++;
            }
        }

        return sb.ToString();
    }
}
