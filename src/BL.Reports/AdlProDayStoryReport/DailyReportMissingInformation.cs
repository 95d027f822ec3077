/*
 * Holds a reason, a start time, an end time and a previous activity as one JSON-serializable
 * record. Each property only reads and writes its own backing field, with no checks, so nothing
 * enforces that the start time comes before the end time.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

namespace BL.Reports.AdlProDayStoryReport;

public class DailyReportMissingInformation : IDailyReportMissingInformation
{
    private DailyReportMissingInformationTypes _reason;
    private DateTime _startTime;
    private DateTime _endTime;
    private IDailyReportPreviousActivity _previousActivity;

    /// <summary>
    /// StringEnumConverter writes the reason as the enum member's name instead of its numeric
    /// value.
    /// </summary>
    [JsonProperty("reason"), JsonConverter(typeof(StringEnumConverter))]
    public DailyReportMissingInformationTypes Reason { get => _reason; set => _reason = value; }
    [JsonProperty("startTime")]
    public DateTime StartTime { get => _startTime;  set => _startTime = value; }
    [JsonProperty("endTime")]
    public DateTime EndTime { get => _endTime; set => _endTime = value; }
    [JsonProperty("previousActivity")]
    public IDailyReportPreviousActivity PreviousActivity { get => _previousActivity;  set => _previousActivity = value; }
}
