namespace WeR.Infrastructure.Interfaces.KafkaEvents
{
    /// <summary>
    /// A camera detected motion.
    /// </summary>
    public interface IExternalSystemEventCameraMD : IExternalSystemEvent
    {

    }
}
