/*
 * Base of every report event: a raw start and optional end, optional trimmed bounds, and get-only
 * durations and calculated bounds that each implementation computes.
 */
using System;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IEventDataBase
    {
        int Id { get; set; }
        DateTime StartTime { get; set; }
        DateTime? EndTime { get; set; }
        DateTime? StartTimeTrimmed { get; set; }
        DateTime? EndTimeTrimmed { get; set; }
        TimeSpan? Duration { get; }
        DateTime StartTimeCalculated { get; }
        DateTime? EndTimeCalculated { get; }
        TimeSpan? CalculatedDuration { get; }
        IEventDataBase Clone();
    }
}
