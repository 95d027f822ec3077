using System;
using WeR.Infrastructure.Interfaces.Users;

namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// A device being registered, with its panel, account, user and the registration's times.
    /// </summary>
    public interface IDeviceWithRegistrationData
    {
        IDeviceAdl Device { get; set; }
        IDeviceMobilePairing MobilePairing { get; set; }
        int PanelId { get; set; }
        string Account { get; set; }
        IBaseAdlUser User { get; set; }
        DateTime RegistrationProcessStart { get; set; }
        DateTime CurrentDbServerUtcTime { get; set; }
    }
}
