using Newtonsoft.Json.Linq;
using WeR.Infrastructure.Enums.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Parsing
{
    /// <summary>
    /// An event of a panel message, as the event-message parsers read it.
    /// </summary>
    public class EventMessageParserInputDto
    {
        /// <summary>
        /// The three-letter event code, e.g. AAI, IT3, TDU.
        /// </summary>
        public string EventTypeCode { get; set; }

        /// <summary>
        /// The event's qualifier, e.g. A (open) or R (restore).
        /// </summary>
        public string EventTypeAdditionalData { get; set; }

        public DEVICE_TYPE DeviceType { get; set; }

        /// <summary>
        /// The event's own data by member name (its device, the fields of its kind), read by the event's FromMessage.
        /// </summary>
        public JObject Data { get; set; }
    }
}
