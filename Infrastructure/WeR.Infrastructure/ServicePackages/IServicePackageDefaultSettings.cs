using WeR.Infrastructure.Interfaces.Settings.Adl;

namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// The defaults a service package gives a new account.
    /// </summary>
    public interface IServicePackageDefaultSettings
    {
        string MonitoringStation { get; }
        string Affiliated { get; }
        IDefaultEmergencyCallSettings DefaultEmergencyCallSettings { get; }
    }
}
