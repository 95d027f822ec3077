using System;
using BL.ServiceBroker.ServerMessage;
using Broker;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Publisher;

namespace BL.ServiceBroker.Publisher
{
    /// <summary>
    /// Puts a serialized message on a broker queue, delivered once its header's DelayTime (ms) has passed.
    /// </summary>
    public class QueuePublisher : IQueuePublisher
    {
        public void Publish(string queue, IServerMessage serverMessage) =>
            BrokerServer.Instance.Publish(queue, ServerMessageSerializer.Serialize(serverMessage),
                TimeSpan.FromMilliseconds(serverMessage.Header?.DelayTime ?? 0));
    }
}
