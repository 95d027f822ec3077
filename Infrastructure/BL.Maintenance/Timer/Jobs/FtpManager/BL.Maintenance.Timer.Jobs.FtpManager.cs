// Types of BL.Maintenance.Timer.Jobs.FtpManager that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Timer.StoreProcJob;

namespace BL.Maintenance.Timer.Jobs.FtpManager
{
    public class FtpManagerTimerJobFileCleaner : ITimerJob
    {
    }

    public class FtpManagerTimerJobFileSetter : ITimerJob
    {
    }

    public class FtpManagerTimerJobFileUpdater : ITimerJob
    {
    }

    public class FtpManagerTimerJobParameters : ITimerJobParameters
    {
    }
}
