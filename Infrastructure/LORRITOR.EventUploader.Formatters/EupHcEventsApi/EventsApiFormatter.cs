using LORRITOR.EventUploader.Common.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using System.Collections.Concurrent;

namespace LORRITOR.EventUploader.Formatters.EupHcEventsApi
{
    /// <summary>
    /// A health-care event for an events API (JSON): its identifier, panel, account, event code and the event itself.
    /// </summary>
    public class EventsApiFormatter : IFormatter<string>
    {
        public int SubscriberId { get; set; }

        /// <summary>
        /// JRaw writes Data into the output unparsed, so Event comes out as JSON rather than a
        /// quoted string. Data must already be valid JSON.
        /// </summary>
        public string Serialize(IEupSubscriberManagerInternalServerMessagePayload message, ConcurrentDictionary<string, object> state) =>
            JsonConvert.SerializeObject(new { message.Identifier, message.PanelId, message.AccountId, message.EventCode, Event = new JRaw(message.Data) });
    }
}
