namespace ServiceBroker.Infrastructure.Interfaces
{
    /// <summary>
    /// Makes a new payload of the asked payload interface, its header's message type set.
    /// </summary>
    public interface IServerMessagePayloadFactory
    {
        T Build<T>();
    }
}
