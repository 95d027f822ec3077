using System;
using System.Collections.Generic;
using BL.ServiceBroker.ServerMessage;
using Broker;

namespace Adl.Tests.Infrastructure
{
    /// <summary>What the code under test published, taken from a broker queue that no listener serves during a test (waiting for the first).</summary>
    internal static class BrokerQueue
    {
        public static List<T> Take<T>(string queue, int waitMilliseconds = 200)
        {
            var payloads = new List<T>();
            BrokerDelivery delivery;
            // Only the first receive waits up to waitMilliseconds. After that, a zero wait drains
            // what is already queued and stops at the first empty receive.
            while ((delivery = BrokerServer.Instance.Receive(queue, TimeSpan.FromMilliseconds(payloads.Count == 0 ? waitMilliseconds : 0))) != null)
            {
                // Every delivery is acked, even one whose payload is not T, so none is delivered
                // again.
                BrokerServer.Instance.Ack(delivery);
                if (ServerMessageSerializer.Deserialize(delivery.Body).Payload is T payload)
                    payloads.Add(payload);
            }
            return payloads;
        }
    }
}
