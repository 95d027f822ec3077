namespace WeR.Infrastructure.Interfaces.EventUploader
{
    /// <summary>
    /// A panel and the ids of its event-uploader subscribers.
    /// </summary>
    public class PanelSubscriberRegistration
    {
        public int PanelId { get; set; }
        public int[] Subscribers { get; set; }
    }
}
