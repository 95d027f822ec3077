using System.Collections.Generic;

namespace LORRITOR.Bumblebee.Events
{
    /// <summary>
    /// A message of panel events as the panel gateway (Bumblebee) delivers it.
    /// </summary>
    public class EventsMessage
    {
        public EventsMessageHeader Header { get; set; }
        public TransportInfo TransportInfo { get; set; }
        public List<object> Events { get; set; } = new List<object>();

        public int GetPanelId() => Header.PanelId;
    }
}
