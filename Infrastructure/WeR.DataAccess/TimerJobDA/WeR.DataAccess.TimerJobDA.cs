// Types of WeR.DataAccess.TimerJobDA that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Timer;

namespace WeR.DataAccess.TimerJobDA
{
    public class TimerJobDataAccess : ITimerJobDataAccess
    {
    }
}
