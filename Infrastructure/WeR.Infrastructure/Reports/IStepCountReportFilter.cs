namespace WeR.Infrastructure.Reports
{
    public interface IStepCountReportFilter
    {
    }
}
