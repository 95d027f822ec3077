// Types of BL.Settings.TimeZone that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.TimeZone;

namespace BL.Settings.TimeZone
{
    public class ConnectionTimeoutContainerHelper : IConnectionTimeoutContainerHelper
    {
    }
}
