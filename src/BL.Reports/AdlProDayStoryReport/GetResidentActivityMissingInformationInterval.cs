/*
 * Carries a start time, an end time and a previous-activity string, each mapped by Newtonsoft.Json
 * to the lower-camel-case key named in its JsonProperty attribute.
 */
using System;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;
using Newtonsoft.Json;

namespace BL.Reports.AdlProDayStoryReport
{
    public class GetResidentActivityMissingInformationInterval : IGetResidentActivityMissingInformationInterval          
    {
        [JsonProperty("startTime")]
        public DateTime StartTime { get; set; }

        [JsonProperty("endTime")]
        public DateTime EndTime { get; set; }

        [JsonProperty("previousActivity")]
        public string PreviousActivity { get; set; }
    }
}
