/*
 * Builds the JSON message that AffiliatedEventMessage.Deserialize reads back, and
 * HBAffiliatedFormatter inherits this event formatting unchanged.
 */
using LORRITOR.EventUploader.Common.Interfaces;
using LORRITOR.EventUploader.Transmitters.Affiliated.Common.Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using System;
using System.Collections.Concurrent;

namespace LORRITOR.EventUploader.Formatters.Affiliated
{
    /// <summary>
    /// An event for the affiliated alarm centre (<see cref="AffiliatedEventMessage"/>, JSON) under the panel's account.
    /// </summary>
    public class AffiliatedFormatter : IFormatter<string>
    {
        public int SubscriberId { get; set; }

        /// <summary>
        /// Account is the message's account id as text. EventTime is PanelUtcTime parsed from the
        /// Data JSON, and it is null when that property is missing or null. Data that is not valid
        /// JSON throws.
        /// </summary>
        public string Serialize(IEupSubscriberManagerInternalServerMessagePayload message, ConcurrentDictionary<string, object> state) =>
            JsonConvert.SerializeObject(new AffiliatedEventMessage
            {
                Account = message.AccountId.ToString(),
                PanelId = message.PanelId,
                EventCode = message.EventCode,
                EventTime = (DateTime?)JObject.Parse(message.Data)["PanelUtcTime"]
            });
    }
}
