// Types of WeR.DataAccess.Logging that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Logging.DataAccess;

namespace WeR.DataAccess.Logging
{
    public class LoggingDataAccess : ILoggingDataAccess
    {
    }
}
