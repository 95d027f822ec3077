// Types of WeR.Infrastructure.Interfaces.ServicePackages that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.ServicePackages
{
    public interface IVendorServicePackages
    {
    }
}
