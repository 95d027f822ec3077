/*
 * Groups one activity type label with its activity and detection records, written by Json.NET
 * under the camel-case names below.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

namespace BL.Reports.AdlProDayStoryReport
{
    public class GetResidentActivityActivityTypes : IGetResidentActivityActivityTypes
    {
        [JsonProperty("activityType")]
        public string ActivityType { get; set; }

        [JsonProperty("activities")]
        public List<IGetResidentActivityDeviceActivity> Activities { get; set; }

        [JsonProperty("detections")]
        public List<IGetResidentActivityDeviceDetection> Detections { get; set; }

        /// <summary>
        /// Both lists start empty, so callers can add entries without null checks, and an unfilled
        /// instance serializes them as empty arrays rather than null unless a setter replaces them.
        /// </summary>
        public GetResidentActivityActivityTypes()
        {
            Activities = new List<IGetResidentActivityDeviceActivity>();
            Detections = new List<IGetResidentActivityDeviceDetection>();
        }
    }
}
