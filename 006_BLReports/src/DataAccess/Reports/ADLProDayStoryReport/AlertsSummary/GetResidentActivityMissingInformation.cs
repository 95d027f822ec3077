using System.Collections.Generic;
using ElraRa.Infrastructure.Attributes;
using ElraRa.Infrastructure.Enums;
using ElraRa.Infrastructure.Interfaces.Reports.ADLProDayStory;
using ElraRa.Infrastructure.Responses;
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
            Intervals = new List<IGetResidentActivityMissingInformationInterval>();

        }
    }
}
