using WeR.Infrastructure.Interfaces.ServerEvent;

namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// A server event, with its serialized form.
    /// </summary>
    public interface IServerEventServerMessagePayload : IServerMessagePayload
    {
        IServerEvent ServerEvent { get; set; }
        string SerialzedServerEvent { get; }
    }
}
