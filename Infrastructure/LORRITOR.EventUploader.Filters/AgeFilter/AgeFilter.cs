using LORRITOR.EventUploader.Common.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using System;
using System.Collections.Concurrent;

namespace LORRITOR.EventUploader.Filters.AgeFilter
{
    public class AgeFilter : IFilter
    {
        public int SubscriberId { get; set; }
        public bool AllowSend(IEupSubscriberManagerInternalServerMessagePayload message, ConcurrentDictionary<string, object> state) => throw new NotImplementedException();
    }
}
