// Types of WeR.Infrastructure.Interfaces.TimeZone that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.TimeZone
{
    public interface IConnectionTimeoutContainerHelper
    {
    }

    public interface IDefaultSecurityZone
    {
    }
}
