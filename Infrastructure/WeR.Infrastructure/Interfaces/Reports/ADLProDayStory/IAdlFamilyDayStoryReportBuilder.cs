/*
 * Gathers a patient's day-story data for one panel over a from-till date range.
 */
using System;
using WeR.Infrastructure.Interfaces.Panel;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IAdlFamilyDayStoryReportBuilder
    {
        IDayStoryResult Build(int patientId, int panelId, DateTime reportFromDate, DateTime reportTillDate);
    }
}
