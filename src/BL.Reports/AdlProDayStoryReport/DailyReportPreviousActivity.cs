/*
 * Carries one activity type as a small JSON object whose only field is activityType.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

namespace BL.Reports.AdlProDayStoryReport;

public class DailyReportPreviousActivity: IDailyReportPreviousActivity
{
    private ActvtTypes _activityType;

    /// <summary>
    /// The enum is written by member name rather than by number.
    /// </summary>
    [JsonProperty("activityType"), JsonConverter(typeof(StringEnumConverter))]
    public ActvtTypes ActivityType { get => _activityType; set => _activityType = value; }
}
