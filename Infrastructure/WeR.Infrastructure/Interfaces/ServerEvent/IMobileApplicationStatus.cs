using WeR.Infrastructure.Enums.Adl;

namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// The status a mobile application reports.
    /// </summary>
    public interface IMobileApplicationStatus
    {
        string ApplicationId { get; set; }
        BluetoothStatusTypes BleService { get; set; }
        LocationStatusTypes LocationServices { get; set; }
    }
}
