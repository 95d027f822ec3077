/*
 * A missing-information interval with its start and end and the previous activity as text.
 */
using System;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IGetResidentActivityMissingInformationInterval
    {
        DateTime StartTime { get; set; }
        DateTime EndTime { get; set; }
        string PreviousActivity { get; set; }
    }
}
