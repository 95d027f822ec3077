using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// The label of the device an alert is about.
    /// </summary>
    public interface IDeviceLabelManager
    {
        string GetDeviceLabel(IAlertMsg alertMsg, int cpId);
    }
}
