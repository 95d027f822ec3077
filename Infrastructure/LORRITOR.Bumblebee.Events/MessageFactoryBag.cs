using System;
using LORRITOR.Bumblebee.Events.EverGuard.Protocol.Events;
using Newtonsoft.Json.Linq;

namespace LORRITOR.Bumblebee.Events
{
    /// <summary>
    /// Makes events messages from the text the panels' servers send.
    /// </summary>
    public class MessageFactoryBag : IDisposable
    {
        /// <summary>
        /// Reads an events message from its JSON text: Header, and Events whose items are user message events.
        /// </summary>
        public EventsMessage CreateMessage(string eventText)
        {
            var json = JObject.Parse(eventText);
            var message = new EventsMessage { Header = json["Header"]?.ToObject<EventsMessageHeader>() };
            foreach (var item in json["Events"] as JArray ?? new JArray())
            {
                message.Events.Add(item.ToObject<UserMessageEvent>());
            }

            return message;
        }

        public void Dispose()
        {
        }
    }
}
