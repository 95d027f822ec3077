namespace WeR.Infrastructure.Configuration.Email
{
    /// <summary>
    /// The SMTP server and sender an e-mail goes through.
    /// </summary>
    public class EmailServiceConfigurationDto
    {
        public bool EmailWithSsl { get; set; }
        public int SmtpPortNumber { get; set; }
        public string SmtpUserName { get; set; }
        public string SmtpPassword { get; set; }
        public string SmtpHostName { get; set; }
        public string SenderEmailAddress { get; set; }
        public bool IsFormatHtml { get; set; }
    }
}
