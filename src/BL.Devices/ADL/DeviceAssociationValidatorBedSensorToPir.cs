/*
 * Validates bed-to-PIR associations. ShouldRun matches only that association type, since Validate
 * never checks the type itself. Validate requires a bedroom parent and a PIR associated device,
 * throwing on the first failure.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.Interfaces.Device;
using Adl = WeR.Infrastructure.Enums.Adl;

namespace BL.Devices.ADL;

public class DeviceAssociationValidatorBedSensorToPir : IDeviceAssociationValidator
{
    public bool ShouldRun(DeviceAssociationTypes associationType)
    {
        return associationType == DeviceAssociationTypes.AuthorizateBedToPir;
    }

    public void Validate(IDeviceAdl parentDevice, IDeviceAdl associatedDevice, DeviceAssociationTypes associationType)
    {
        // The parent's activity type is checked, not its device type. A non-bedroom parent throws
        // here, before the associated device is examined.
        if (parentDevice.ActivityType != WeR.Infrastructure.Enums.ActvtTypes.Bedroom)
        {
            var message = $"Invalid association. Parent device {parentDevice.ActivityType.GetDisplayString()} can not be part of the association";
            ThrowOnError(message);
        }
        
        // Only the associated device's type is checked; its activity type is ignored.
        if (associatedDevice.DeviceType != Adl.AdlDeviceTypeEnum.PIR)
        {
            var message = $"Invalid association. Associated device must be of type PIR";
            ThrowOnError(message);
        }
    }

    private void ThrowOnError(string message)
    {
        // Both failures share this response code, so only the message tells them apart.
        throw new BaseServerException(message) {Response = WeR.Infrastructure.JsonEntities.ResponseCode.DevAssociationInvalidTypes};
    }
}
