using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace ServiceBroker.Infrastructure.Interfaces.Consumer
{
    /// <summary>
    /// Gives a received payload as the payload type that the consumer handles.
    /// </summary>
    public class ServiceBrokerMessageConverter<T> where T : IServerMessagePayload
    {
        public T GetMessage(IServerMessagePayload message)
        {
            return (T)message;
        }
    }
}
