namespace WeR.Infrastructure.Reports
{
    public interface IStepCountReportData
    {
    }
}
