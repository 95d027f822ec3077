namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// The service package of an account.
    /// </summary>
    public class ServicePackageData
    {
        public ServicePackageDefaultSettings DefaultSettings { get; set; }
    }
}
