/*
 * Builds a step-count report per day for the filter's patient and date range.
 */
namespace WeR.Infrastructure.Reports
{
    public interface IStepCountHandler
    {
        IStepCountReportData GetStepCountReport(IStepCountReportFilter stepCountReportFilter);
    }
}
