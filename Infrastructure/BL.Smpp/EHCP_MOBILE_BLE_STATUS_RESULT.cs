/*
 * An event message on the shared EHCP base that adds one Bluetooth status value,
 * BleServicesStatus.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Smpp
{
    public class EHCP_MOBILE_BLE_STATUS_RESULT : global::BL.Settings.Adl.Alerts.CloseEvents.EHCP_EVENT_MESSAGE, IEHCP_MOBILE_BLE_STATUS_RESULT
    {
        public BluetoothStatusTypes BleServicesStatus { get; set; }
    }
}
