using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Vendors;

namespace WeR.Infrastructure.MonitoringStation
{
    /// <summary>
    /// A new account to activate at its monitoring station.
    /// </summary>
    public class ActivateMonitoringStationData
    {
        public string newAccountNumber { get; set; }
        public IDeviceAdl savedDevice { get; set; }
        public IVendorSettings vendorSettings { get; set; }
    }
}
