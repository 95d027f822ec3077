// Types of WeR.Infrastructure.Interfaces.MobileApplication that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.MobileApplication
{
    public interface IMobileApplicationNotifiedState
    {
    }
}
