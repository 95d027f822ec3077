/*
 * Resolves the registered IServicePackagesValidator from the IoC container on each call, so the
 * container's registration decides the implementation.
 */
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.ServicePackages;

namespace BL.Devices
{
    internal class ServicePackagesValidatorFactory
    {
        public static IServicePackagesValidator GetServicePackagesValidator()
        {
            return IocManager.Instance.Resolve<IServicePackagesValidator>();
        }
    }
}
