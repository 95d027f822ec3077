namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// The service package of an account.
    /// </summary>
    public class ServicePackageData
    {
        public int Id { get; set; }
        public ServicePackageDefaultSettings DefaultSettings { get; set; }
    }
}
