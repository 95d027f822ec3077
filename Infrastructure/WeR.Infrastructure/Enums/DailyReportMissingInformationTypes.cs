/*
 * Missing-period reasons a daily report shows; ToReportString names them.
 */
namespace WeR.Infrastructure.Enums
{
    public enum DailyReportMissingInformationTypes
    {
        DataLost,
        InternetConnectionLost,
        LessThan5,
        NoInformation
    }
}
