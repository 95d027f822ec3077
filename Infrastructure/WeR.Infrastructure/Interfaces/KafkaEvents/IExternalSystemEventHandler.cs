using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.KafkaEvents
{
    /// <summary>
    /// Handles an event that an external system sent.
    /// </summary>
    public interface IExternalSystemEventHandler
    {
        void HandleNewEvent(string originalEvent, ExternalSystemPayloadTypesEnum payloadType);
    }
}
