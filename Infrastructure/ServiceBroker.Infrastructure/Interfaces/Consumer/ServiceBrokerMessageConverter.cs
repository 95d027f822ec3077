using System;
using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace ServiceBroker.Infrastructure.Interfaces.Consumer
{
    /// <summary>
    /// Reads a received payload as the payload type a consumer handles.
    /// </summary>
    public class ServiceBrokerMessageConverter<T> where T : IServerMessagePayload
    {
        public T GetMessage(IServerMessagePayload message)
        {
            if (message is T payload)
            {
                return payload;
            }

            throw new InvalidCastException($"Payload {message?.GetType().Name ?? "null"} is not a {typeof(T).Name}");
        }
    }
}
