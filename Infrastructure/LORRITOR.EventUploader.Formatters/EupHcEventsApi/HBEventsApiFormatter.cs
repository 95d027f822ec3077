using LORRITOR.EventUploader.Common.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;

namespace LORRITOR.EventUploader.Formatters.EupHcEventsApi
{
    /// <summary>
    /// The events API's heartbeat (JSON): the subscriber and the time; its events as <see cref="EventsApiFormatter"/>.
    /// </summary>
    public class HBEventsApiFormatter : EventsApiFormatter, IHeartbeatFormatter<string>
    {
        /// <summary>
        /// Heartbeat is DateTime.UtcNow at each call. SubscriberId is the value set on this
        /// formatter, 0 when none was set.
        /// </summary>
        public string GetMessage(ConcurrentDictionary<string, object> state) =>
            JsonConvert.SerializeObject(new { SubscriberId, Heartbeat = DateTime.UtcNow });
    }
}
