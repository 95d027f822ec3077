/*
 * Sorts Bluetooth status events into alert or report: ShouldRun accepts only the Bluetooth status
 * event type, and HandleEventState reads its status.
 */
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.Communications.EventHub
{
    /// <summary>A phone's Bluetooth turned off is an open alert; turned on, a report.</summary>
    public class MobileBLEStatusEventStateHandler : IAlertStateHandler
    {
        public bool ShouldRun(IAlertMsg alertMsg) => alertMsg.SpecificEvent is IEHCP_MOBILE_BLE_STATUS_RESULT;
        /// <summary>
        /// The cast needs ShouldRun to have held; every status but Off gives true.
        /// </summary>
        public AlertStateHandlerExtResult HandleEventState(IAlertMsg alertMsg, E_AlertType alertType) => AlertStateHandlerExtResult.OpenOrReport(((IEHCP_MOBILE_BLE_STATUS_RESULT)alertMsg.SpecificEvent).BleServicesStatus != BluetoothStatusTypes.Off);
    }
}
