// Types of BL.PanelDetections.Alert.Ext that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.PanelDetections.Alert.Ext
{
    public class DeviceDetectionTestResultEventHandlingNotifyExt : IAdlEventHandlingNotifyExt
    {
    }
}
