// Types of WeR.Infrastructure.Reports that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Reports
{
    public interface IDevice
    {
    }
}
