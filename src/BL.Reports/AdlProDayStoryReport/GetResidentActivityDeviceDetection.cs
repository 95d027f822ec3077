/*
 * Holds one device detection in a resident's activity day story, written by Newtonsoft.Json under
 * the keys time, type and deviceLabel.
 */
using System;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


namespace BL.Reports.AdlProDayStoryReport
{
    public class GetResidentActivityDeviceDetection : IGetResidentActivityDeviceDetection
    {
        [JsonProperty("time")]
        public DateTime Time { get; set; }   

        /// <summary>
        /// StringEnumConverter writes the enum member's name instead of its number, so type appears
        /// as text in the JSON.
        /// </summary>
        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ResidentActivityDeviceDetectionType Type { get; set; }   

        [JsonProperty("deviceLabel")]
        public string DeviceLabel { get; set; }    


    }
}
