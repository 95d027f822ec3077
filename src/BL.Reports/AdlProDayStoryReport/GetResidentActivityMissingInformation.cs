/*
 * Records why a resident's activity information is missing, with the intervals that reason covers,
 * serialized by Newtonsoft.Json as reason and intervals.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;
using Newtonsoft.Json;

namespace BL.Reports.AdlProDayStoryReport
{
    public class GetResidentActivityMissingInformation : IGetResidentActivityMissingInformation
    {
        [JsonProperty("reason")]
        public string MissingInfoType { get; set; }   
         
        [JsonProperty("intervals")]
        public List<IGetResidentActivityMissingInformationInterval> Intervals { get; set; }    

        public GetResidentActivityMissingInformation()
        {
            // A new instance starts with an empty list, so callers can add intervals at once and a
            // fresh object serializes intervals as [] instead of null.
            Intervals = new List<IGetResidentActivityMissingInformationInterval>();

        }
    }
}
