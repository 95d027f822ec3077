using System;
using WeR.Infrastructure.Interfaces.Parsing;

namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// An event a panel sent: the panel's account, the event's time at the panel (UTC), the message as received and
    /// the event as the event-message parsers read it.
    /// </summary>
    public interface IAlertByteServerMessagePayload : IServerMessagePayload
    {
        string Account { get; set; }
        DateTime PanelUtcTime { get; set; }
        string OriginalMessage { get; set; }
        EventMessageParserInputDto Event { get; set; }
    }
}
