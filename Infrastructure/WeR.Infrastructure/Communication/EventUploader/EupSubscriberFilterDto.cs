namespace WeR.Infrastructure.Communication.EventUploader
{
    /// <summary>
    /// A filter of a subscriber and its place in the subscriber's filter order.
    /// </summary>
    public class EupSubscriberFilterDto
    {
        public int FilterId { get; set; }
        public int Order { get; set; }
    }
}
