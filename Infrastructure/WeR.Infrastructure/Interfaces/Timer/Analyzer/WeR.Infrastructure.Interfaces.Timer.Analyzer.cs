// Types of WeR.Infrastructure.Interfaces.Timer.Analyzer that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Timer.Analyzer
{
    public interface IAnalyzerLongTermTasksHandler
    {
    }
}
