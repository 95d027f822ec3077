namespace WeR.Infrastructure.ServicePackages.ReadModel
{
    /// <summary>
    /// The features Bralatra adds to a service package.
    /// </summary>
    public interface IVendorServicePackageAdditionalFeaturesBralatra : IVendorServicePackageAdditionalFeatures
    {
        bool SupportIControl { get; set; }
    }
}
