using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// Names new devices of an account after their activity type.
    /// </summary>
    public interface IDeviceNameHandler
    {
        void SetDeviceLabels(string account, List<IDeviceAdl> existingDevicesToConsider, List<IDeviceAdl> devicesToUpdate);
    }
}
