using LORRITOR.EventUploader.Common.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using System.Collections.Concurrent;

namespace LORRITOR.EventUploader.Formatters.AhRawData
{
    /// <summary>
    /// The alert handler's event as it came (its raw data, JSON).
    /// </summary>
    public class AhRawDataFormatter : IFormatter<string>
    {
        public int SubscriberId { get; set; }
        public string Serialize(IEupSubscriberManagerInternalServerMessagePayload message, ConcurrentDictionary<string, object> state) => message.Data;
    }
}
