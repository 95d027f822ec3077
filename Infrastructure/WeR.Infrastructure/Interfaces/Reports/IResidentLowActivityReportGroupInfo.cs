/*
 * Every member except RuleId and RuleGrade is a string, so the date, period, hours, device type
 * and severity arrive as text. Default translations sit beside the rule text and the period.
 */
namespace WeR.Infrastructure.Interfaces.Reports
{
    /// <summary>
    /// A rule of a low-activity report that fired.
    /// </summary>
    public interface IResidentLowActivityReportGroupInfo
    {
        int RuleId { get; set; }
        string RuleType { get; set; }
        string RuleTypeDescription { get; set; }
        int RuleGrade { get; set; }
        string ReportDate { get; set; }
        string RuleText { get; set; }
        string RuleDefaultTranslation { get; set; }
        string Period { get; set; }
        string PeriodDefaultTranslation { get; set; }
        string PeriodHours { get; set; }
        string ActivityDeviceType { get; set; }
        string Severity { get; set; }
    }
}
