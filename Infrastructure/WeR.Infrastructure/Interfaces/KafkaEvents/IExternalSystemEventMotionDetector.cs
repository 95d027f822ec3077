namespace WeR.Infrastructure.Interfaces.KafkaEvents
{
    /// <summary>
    /// A motion detector saw motion.
    /// </summary>
    public interface IExternalSystemEventMotionDetector : IExternalSystemEvent
    {

    }
}
