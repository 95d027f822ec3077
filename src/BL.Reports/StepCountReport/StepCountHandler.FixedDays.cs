/*
 * Builds a step count report of six daily entries running from today back five days, newest first.
 * Each entry pairs a date, taken from the local clock and formatted as month/day/two-digit year,
 * with a fixed step count held as a string. The array is turned into a list and set as the
 * report's StepsPerDays.
 */
using System;
using System.Linq;
using WeR.Infrastructure.AOP.Reports;
using WeR.Infrastructure.Entites.TimeZone;
using WeR.Infrastructure.Entities.Patient.StepTracker;
using WeR.Infrastructure.Interfaces.Reports;
using WeR.Infrastructure.Reports;
using static WeR.Infrastructure.Interfaces.Patient.IStepTrackerDataManager;

namespace BL.Reports.StepCountReport
{
    public class StepCountHandler
    {
        [UsageRelatedLog]
        public StepCountReport GetStepCountReport(IStepCountReportFilter stepCountReportFilter)
        {
            var zeroReport = new StepDto[6];

            // DateTime.Now is read again for each entry, so a call that spans midnight can produce
            // dates that are not consecutive.
            zeroReport[0] = new StepDto() { date = DateTime.Now.ToString("MM/dd/yy"), steps = "100" };
            zeroReport[1] = new StepDto() { date = DateTime.Now.AddDays(-1).ToString("MM/dd/yy"), steps = "1050" };
            zeroReport[2] = new StepDto() { date = DateTime.Now.AddDays(-2).ToString("MM/dd/yy"), steps = "1230" };
            zeroReport[3] = new StepDto() { date = DateTime.Now.AddDays(-3).ToString("MM/dd/yy"), steps = "500" };
            zeroReport[4] = new StepDto() { date = DateTime.Now.AddDays(-4).ToString("MM/dd/yy"), steps = "850" };
            zeroReport[5] = new StepDto() { date = DateTime.Now.AddDays(-5).ToString("MM/dd/yy"), steps = "605" };
            var montRec = new StepCountReport()
            {
                StepsPerDays = zeroReport.ToList()
            };

            return montRec;
        }
    }

    #region DTO
    public class StepCountReportFilter
    {
        #region Ctor
        public StepCountReportFilter()
        {

        }
        #endregion Ctor
    }
    #endregion DTO
}
