namespace WeR.Infrastructure.Interfaces.KafkaEvents
{
    /// <summary>
    /// A glass-break detector alarm.
    /// </summary>
    public interface IExternalSystemEventGlassBreakDetector : IExternalSystemEvent
    {

    }
}
