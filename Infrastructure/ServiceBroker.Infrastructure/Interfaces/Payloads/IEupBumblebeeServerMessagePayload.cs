using LORRITOR.Bumblebee.Events;

namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// A panel's events message (Bumblebee) sent to the event uploader.
    /// </summary>
    public interface IEupBumblebeeServerMessagePayload : IEupServerMessagePayload
    {
        EventsMessage BumblebeeEventsMessage { get; set; }
    }
}
