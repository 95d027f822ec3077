using LORRITOR.EventUploader.Common.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using System;
using System.Collections.Concurrent;

namespace LORRITOR.EventUploader.Formatters.EupHcEventsApi
{
    public class EventsApiFormatter : IFormatter<string>
    {
        public int SubscriberId { get; set; }
        public string Serialize(IEupSubscriberManagerInternalServerMessagePayload message, ConcurrentDictionary<string, object> state) => throw new NotImplementedException();
    }
}
