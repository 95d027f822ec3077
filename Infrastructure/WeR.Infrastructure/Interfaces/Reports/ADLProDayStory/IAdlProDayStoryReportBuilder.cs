/*
 * Its panel lookup yields the panel id that Build takes alongside the patient id, a date range and
 * an activity-type filter.
 */
using System;
using System.Collections.Generic;
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IAdlProDayStoryReportBuilder
    {
        int GetPanelIdByPatientId(int patientId);
        IDailyReportRawData Build(int patientId, int panelId, DateTime reportFromDate, DateTime reportTillDate, IEnumerable<ActvtTypes> deviceTypeFilter);
    }
}
