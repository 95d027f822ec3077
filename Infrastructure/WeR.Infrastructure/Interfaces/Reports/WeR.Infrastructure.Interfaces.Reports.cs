// Types of WeR.Infrastructure.Interfaces.Reports that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Reports
{
    public interface IStepCountReport
    {
    }

    public interface IStepCountReportOption
    {
    }
}
