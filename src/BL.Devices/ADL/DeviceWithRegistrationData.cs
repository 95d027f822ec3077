/*
 * Holds a device with its mobile pairing, panel id, account, user and registration timing as a
 * settable data holder with no logic, so each value is whatever the caller assigns.
 */
using System;
using LORRITOR.Zeus.Core.Model;

namespace BL.Devices.ADL
{
    public class DeviceWithRegistrationData : WeR.Infrastructure.Interfaces.Device.IDeviceWithRegistrationData
    {
        [PublicAPI(IntendedUse.Read)] public WeR.Infrastructure.Interfaces.Device.IDeviceAdl Device { get; set; }
        [PublicAPI(IntendedUse.Read)] public WeR.Infrastructure.Interfaces.Device.IDeviceMobilePairing MobilePairing { get; set; }
        [PublicAPI(IntendedUse.Read)] public int PanelId { get; set; }
        [PublicAPI(IntendedUse.Read)] public string Account { get; set; }
        [PublicAPI(IntendedUse.Read)] public WeR.Infrastructure.Interfaces.Users.IBaseAdlUser User { get; set; }
        /// <summary>
        /// Defaults to DateTime.MinValue when never assigned; nothing here sets or converts its
        /// Kind.
        /// </summary>
        [PublicAPI(IntendedUse.Read)] public DateTime RegistrationProcessStart { get; set; }
        [PublicAPI(IntendedUse.Read)] public DateTime CurrentDbServerUtcTime { get; set; }


    }
}
