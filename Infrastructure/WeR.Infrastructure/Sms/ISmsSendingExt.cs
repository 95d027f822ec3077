namespace WeR.Infrastructure.Sms
{
    /// <summary>
    /// Told of each SMS sent.
    /// </summary>
    public interface ISmsSendingExt
    {
        void OnNewMessageSent(string message, bool isError);
    }
}
