/*
 * A vendor's service package, known by its id, with its default settings.
 */
using WeR.Infrastructure.ServicePackages;

namespace WeR.Infrastructure.Interfaces.ServicePackages
{
    public interface IVendorServicePackage
    {
        int Id { get; }
        IServicePackageDefaultSettings DefaultSettings { get; }
    }
}
