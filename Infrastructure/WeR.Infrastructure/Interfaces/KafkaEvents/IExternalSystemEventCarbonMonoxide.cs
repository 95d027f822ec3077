namespace WeR.Infrastructure.Interfaces.KafkaEvents
{
    /// <summary>
    /// A carbon-monoxide alarm.
    /// </summary>
    public interface IExternalSystemEventCarbonMonoxide : IExternalSystemEvent
    {

    }
}
