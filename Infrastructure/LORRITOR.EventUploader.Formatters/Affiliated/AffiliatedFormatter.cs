using LORRITOR.EventUploader.Common.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using System;
using System.Collections.Concurrent;

namespace LORRITOR.EventUploader.Formatters.Affiliated
{
    public class AffiliatedFormatter : IFormatter<string>
    {
        public int SubscriberId { get; set; }
        public string Serialize(IEupSubscriberManagerInternalServerMessagePayload message, ConcurrentDictionary<string, object> state) => throw new NotImplementedException();
    }
}
