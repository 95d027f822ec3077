/*
 * Bralatra's additional features hold one flag: whether the package supports IControl.
 */
namespace WeR.Infrastructure.ServicePackages.ReadModel
{
    public class VendorServicePackageAdditionalFeaturesBralatra : IVendorServicePackageAdditionalFeaturesBralatra
    {
        public bool SupportIControl { get; set; }
    }
}
