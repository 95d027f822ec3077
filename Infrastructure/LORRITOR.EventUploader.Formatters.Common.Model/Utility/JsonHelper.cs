using System;
using System.Linq;
using LORRITOR.EventUploader.Formatters.Common.Model.Enums;
using Newtonsoft.Json.Linq;

namespace LORRITOR.EventUploader.Formatters.Common.Model.Utility
{
    public static class JsonHelper
    {
        private const string AlarmReceiverEventReceivedStatusProperty = "AlarmReceiverEventReceivedStatus";

        /// <summary>
        /// The alarm receiver's received status of the event, read from the first property of that name at any depth
        /// (its name or number); Unknown where the event has none.
        /// </summary>
        public static AlarmReceiverEventReceivedStatusTypes ExtractAlarmReceiverEventReceivedStatus(JObject data)
        {
            var token = data.DescendantsAndSelf().OfType<JProperty>()
                .FirstOrDefault(o => o.Name == AlarmReceiverEventReceivedStatusProperty)?.Value;
            if (token == null || token.Type == JTokenType.Null)
                return AlarmReceiverEventReceivedStatusTypes.Unknown;

            return Enum.TryParse(token.ToString(), true, out AlarmReceiverEventReceivedStatusTypes status)
                ? status
                : AlarmReceiverEventReceivedStatusTypes.Unknown;
        }
    }
}
