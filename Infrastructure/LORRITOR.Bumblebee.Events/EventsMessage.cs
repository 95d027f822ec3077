namespace LORRITOR.Bumblebee.Events
{
    /// <summary>
    /// A message of panel events as the panel gateway (Bumblebee) delivers it.
    /// </summary>
    public class EventsMessage
    {
        public EventsMessageHeader Header { get; set; }
        public TransportInfo TransportInfo { get; set; }

        public int GetPanelId() => Header.PanelId;
    }
}
