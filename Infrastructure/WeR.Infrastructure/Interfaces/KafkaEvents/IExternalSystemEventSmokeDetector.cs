namespace WeR.Infrastructure.Interfaces.KafkaEvents
{
    /// <summary>
    /// A smoke detector alarm.
    /// </summary>
    public interface IExternalSystemEventSmokeDetector : IExternalSystemEvent
    {

    }
}
