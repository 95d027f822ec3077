namespace WeR.Infrastructure.Interfaces.KafkaEvents
{
    /// <summary>
    /// A door sensor opened.
    /// </summary>
    public interface IExternalSystemEventDoorSensor : IExternalSystemEvent
    {

    }
}
