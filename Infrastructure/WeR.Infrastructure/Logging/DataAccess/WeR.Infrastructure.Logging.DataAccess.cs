// Types of WeR.Infrastructure.Logging.DataAccess that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Logging.DataAccess
{
    public interface ILoggingDataAccess
    {
    }
}
