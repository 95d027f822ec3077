namespace WeR.Infrastructure.Interfaces.KafkaEvents
{
    /// <summary>
    /// A flood sensor alarm.
    /// </summary>
    public interface IExternalSystemEventFloodSensor : IExternalSystemEvent
    {

    }
}
