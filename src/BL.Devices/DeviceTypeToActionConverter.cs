/*
 * Maps a device type to the service-package action category used when that device is added: ONVIF
 * cameras map to Camera and speakers map to Speaker.
 */
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Enums.ServicePackages;

namespace BL.Devices
{
    public static class DeviceTypeToActionConverter
    {
        public static ServicePackageActionCategoryEnum? ConvertToAction(this DeviceType deviceType)
        {
            if (deviceType == DeviceType.OnVifCamera)
            {
                return ServicePackageActionCategoryEnum.Camera;
            }
            else if (deviceType == DeviceType.Speaker)
            {
                return ServicePackageActionCategoryEnum.Speaker;
            }

            // Any other device type yields null, meaning no category applies.
            return null;
        }
    }
}
