using System;
using ElraRa.Infrastructure.Attributes;
using ElraRa.Infrastructure.Enums;
using ElraRa.Infrastructure.Interfaces.Reports.ADLProDayStory;
using ElraRa.Infrastructure.Responses;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


namespace BL.Reports.AdlProDayStoryReport
{
    public class GetResidentActivityDeviceDetection : IGetResidentActivityDeviceDetection
    {
        [JsonProperty("time")]
        public DateTime Time { get; set; }   

        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ResidentActivityDeviceDetectionType Type { get; set; }   

        [JsonProperty("deviceLabel")]
        public string DeviceLabel { get; set; }    


    }
}
