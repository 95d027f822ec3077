/*
 * Holds one device's activity span (start and end times, device label and a threshold flag), and
 * JsonProperty gives the camel-case names that Json.NET reads and writes.
 */
using System;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;
using Newtonsoft.Json;


namespace BL.Reports.AdlProDayStoryReport
{
    public class GetResidentActivityDeviceActivity : IGetResidentActivityDeviceActivity
    {
        [JsonProperty("startTime")]
        public DateTime StartTime { get; set; }

        [JsonProperty("endTime")]
        public DateTime EndTime { get; set; }

        [JsonProperty("deviceLabel")]
        public string DeviceLabel { get; set; }

        [JsonProperty("passThreshold")]
        public bool PassThreshold { get; set; }
    }
}
