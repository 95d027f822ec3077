/*
 * One rule entry of a low-activity report group: the rule, its type and grade, the report date,
 * period and hours, the device type and the severity.
 */
using WeR.Infrastructure.Interfaces.Reports;

namespace WeR.Infrastructure.Reports
{
    public class ResidentLowActivityReportGroupInfo : IResidentLowActivityReportGroupInfo
    {
        public int RuleId { get; set; }
        public string RuleType { get; set; }
        public string RuleTypeDescription { get; set; }
        public int RuleGrade { get; set; }
        /// <summary>
        /// ReportDate, Period and PeriodHours are strings, so nothing here parses or checks dates.
        /// </summary>
        public string ReportDate { get; set; }
        public string RuleText { get; set; }
        public string RuleDefaultTranslation { get; set; }
        public string Period { get; set; }
        public string PeriodDefaultTranslation { get; set; }
        public string PeriodHours { get; set; }
        public string ActivityDeviceType { get; set; }
        public string Severity { get; set; }
    }
}
