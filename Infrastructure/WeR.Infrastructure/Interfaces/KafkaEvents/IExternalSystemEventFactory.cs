using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.KafkaEvents
{
    /// <summary>
    /// Creates external system events by type.
    /// </summary>
    public interface IExternalSystemEventFactory
    {
        IExternalSystemEvent CreateEvent(ExternalSystemEventTypesEnum eventTypeEnum);
    }
}
