namespace LORRITOR.Bumblebee.Events.ECOP.Protocol
{
    /// <summary>
    /// An events message of the ECOP protocol: one event code.
    /// </summary>
    public class ECOPEventsMessage : EventsMessage
    {
        public int EventCode { get; set; }

        public int GetEventCode() => EventCode;
    }
}
