namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// Service packages' data.
    /// </summary>
    public interface IServicePackageDataAccess
    {
        ServicePackageData GetPackageForAccount(string account);
    }
}
