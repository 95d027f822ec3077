namespace WeR.Infrastructure.Configuration.Email
{
    /// <summary>
    /// Told of each e-mail sent.
    /// </summary>
    public interface IEmailSendingExt
    {
        void OnNewMessageSent(string mailData);
    }
}
