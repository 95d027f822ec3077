namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// Push feedback saved together.
    /// </summary>
    public interface IPushNotificationFeedbackDataBulk : IList<IPushNotificationFeedbackData>
    {
        void AddMultiple(IPushNotificationFeedbackData[] pushNotificationFeedbackData);
    }
}
