using Newtonsoft.Json;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Infrastructure.Ioc;

namespace ServiceBroker.Infrastructure.Interfaces.Consumer
{
    /// <summary>
    /// Turns a received payload into the payload type a consumer handles: the payload itself when it is of that type,
    /// else the type's registered payload class filled from the payload's fields.
    /// </summary>
    public class ServiceBrokerMessageConverter<T>
    {
        public T GetMessage(IServerMessagePayload message)
        {
            if (message is T payload)
                return payload;

            var result = IocManager.Instance.Resolve<T>();
            JsonConvert.PopulateObject(JsonConvert.SerializeObject(message), result);
            return result;
        }
    }
}
