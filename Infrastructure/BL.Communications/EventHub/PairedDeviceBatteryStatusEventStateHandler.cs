/*
 * Sorts paired-device battery events into alert or report: ShouldRun accepts only the battery
 * status event type, and HandleEventState reads its status.
 */
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.Communications.EventHub
{
    /// <summary>A paired device's low battery is an open alert; else a report.</summary>
    public class PairedDeviceBatteryStatusEventStateHandler : IAlertStateHandler
    {
        public bool ShouldRun(IAlertMsg alertMsg) => alertMsg.SpecificEvent is IEHCP_PAIRED_DEVICE_BATTERY_STATUS;
        /// <summary>
        /// The cast needs ShouldRun first; only Low9Volt gives false, and any other status gives
        /// true.
        /// </summary>
        public AlertStateHandlerExtResult HandleEventState(IAlertMsg alertMsg, E_AlertType alertType) => AlertStateHandlerExtResult.OpenOrReport(((IEHCP_PAIRED_DEVICE_BATTERY_STATUS)alertMsg.SpecificEvent).BatteryStatus != BatteryStatusEnum.Low9Volt);
    }
}
