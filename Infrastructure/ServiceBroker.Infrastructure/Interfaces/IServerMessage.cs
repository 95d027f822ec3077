namespace ServiceBroker.Infrastructure.Interfaces
{
    /// <summary>
    /// A message sent through the service broker.
    /// </summary>
    public interface IServerMessage
    {
    }
}
