namespace ServiceBroker.Infrastructure.Interfaces.Publisher
{
    /// <summary>
    /// Puts a message on one broker queue, delayed by its header's DelayTime.
    /// </summary>
    public interface IQueuePublisher
    {
        void Publish(string queue, IServerMessage serverMessage);
    }
}
