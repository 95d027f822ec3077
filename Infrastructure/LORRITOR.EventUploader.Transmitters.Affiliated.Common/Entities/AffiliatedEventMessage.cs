using System;
using Newtonsoft.Json;

namespace LORRITOR.EventUploader.Transmitters.Affiliated.Common.Entities
{
    /// <summary>
    /// An event sent to the affiliated alarm centre; Account is the centre's account number.
    /// </summary>
    public class AffiliatedEventMessage
    {
        public string Account { get; set; }
        public int PanelId { get; set; }
        public string EventCode { get; set; }
        public DateTime? EventTime { get; set; }

        /// <summary>
        /// The event of a message the affiliated formatter made (JSON).
        /// </summary>
        public static AffiliatedEventMessage Deserialize(string serializedMessage) =>
            JsonConvert.DeserializeObject<AffiliatedEventMessage>(serializedMessage);
    }
}
