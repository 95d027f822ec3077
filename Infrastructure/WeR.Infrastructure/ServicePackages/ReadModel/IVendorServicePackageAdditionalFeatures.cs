namespace WeR.Infrastructure.ServicePackages.ReadModel
{
    /// <summary>
    /// The features a vendor adds to a service package.
    /// </summary>
    public interface IVendorServicePackageAdditionalFeatures
    {

    }
}
