using LORRITOR.EventUploader.Common.Interfaces;
using Newtonsoft.Json.Linq;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using System.Collections.Concurrent;

namespace LORRITOR.EventUploader.Formatters.Answerlink
{
    /// <summary>
    /// An event as text for the operators of an answering service: account, panel, event, device and time (UTC), one a line.
    /// </summary>
    public class AnswerlinkFormatter : IFormatter<string>
    {
        public int SubscriberId { get; set; }

        public string Serialize(IEupSubscriberManagerInternalServerMessagePayload message, ConcurrentDictionary<string, object> state)
        {
            var data = JObject.Parse(message.Data);
            return $"Account: {message.AccountId}\nPanel: {message.PanelId}\nEvent: {message.EventCode}\nDevice: {data["DeviceLabel"]}\nTime: {data["PanelUtcTime"]:yyyy-MM-dd HH:mm:ss}";
        }
    }
}
