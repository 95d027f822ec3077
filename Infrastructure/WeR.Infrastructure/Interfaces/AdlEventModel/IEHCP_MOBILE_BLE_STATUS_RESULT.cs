using WeR.Infrastructure.Enums.Adl;

namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// The Bluetooth status of a mobile application.
    /// </summary>
    public interface IEHCP_MOBILE_BLE_STATUS_RESULT : IEHCP_EVENT_MESSAGE
    {
        BluetoothStatusTypes BleServicesStatus { get; set; }
    }
}
