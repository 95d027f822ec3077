namespace WeR.Infrastructure.Interfaces.KafkaEvents
{
    /// <summary>
    /// Adjusts the values of some external system events after parsing.
    /// </summary>
    public interface IExternalSystemEventValuesUpdater
    {
        bool ShouldRun(IExternalSystemEvent systemEvent);
        void Update(IExternalSystemEvent systemEvent);
    }
}
