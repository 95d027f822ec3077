// Types of BL.Maintenance.HeartBeat that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.heartBeat;

namespace BL.Maintenance.HeartBeat
{
    public class HeartBeatHandler : IHeartBeatHandler
    {
    }

    public class HeartBeatHandlerParameters : IHeartBeatHandlerParameters
    {
    }
}
