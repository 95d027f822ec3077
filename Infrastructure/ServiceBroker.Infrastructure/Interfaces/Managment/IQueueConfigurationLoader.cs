namespace ServiceBroker.Infrastructure.Interfaces.Managment
{
    /// <summary>
    /// Loads the queue configuration shipped with the program.
    /// </summary>
    public interface IQueueConfigurationLoader
    {
        IQueueConfiguration Load();
    }
}
