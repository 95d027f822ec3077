namespace LORRITOR.Bumblebee.Events
{
    /// <summary>
    /// The panel that sent an events message, its protocol and the message as received.
    /// </summary>
    public class EventsMessageHeader
    {
        public int PanelId { get; set; }
        public ProtocolType Protocol { get; set; }
        public string OriginalMessage { get; set; }
    }
}
