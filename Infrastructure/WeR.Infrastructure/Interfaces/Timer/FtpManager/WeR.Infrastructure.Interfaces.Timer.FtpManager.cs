// Types of WeR.Infrastructure.Interfaces.Timer.FtpManager that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Timer.FtpManager
{
    public interface IFtpManagerTimerJobParameters
    {
    }
}
