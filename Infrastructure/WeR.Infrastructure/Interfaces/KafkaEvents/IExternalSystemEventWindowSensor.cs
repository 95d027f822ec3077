namespace WeR.Infrastructure.Interfaces.KafkaEvents
{
    /// <summary>
    /// A window sensor failed.
    /// </summary>
    public interface IExternalSystemEventWindowSensor : IExternalSystemEvent
    {

    }
}
