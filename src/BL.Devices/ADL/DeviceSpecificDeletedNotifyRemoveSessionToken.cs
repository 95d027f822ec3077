/*
 * When a specific device is deleted, this removes that device installation's session token through
 * the ADL devices data manager. It keeps no state beyond the injected manager.
 */
using WeR.Infrastructure.Interfaces.Device.Ext;
using WeR.Infrastructure.Interfaces.Panel;

namespace BL.Devices.ADL
{
    public class DeviceSpecificDeletedNotifyRemoveSessionToken : IDeviceSpecificDeletedNotifyExt
    {
        private readonly IDevicesDataManagerAdl _devicesDataManagerAdl;

        public DeviceSpecificDeletedNotifyRemoveSessionToken(IDevicesDataManagerAdl devicesDataManagerAdl)
        {
            _devicesDataManagerAdl = devicesDataManagerAdl;
        }

        public void Notify(int deviceInstallationId)
        {
            _devicesDataManagerAdl.RemoveDeviceSessionToken(deviceInstallationId);
        }
    }
}
