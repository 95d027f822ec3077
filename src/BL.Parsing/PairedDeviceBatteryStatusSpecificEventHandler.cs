/*
 * Records the battery status of a paired device and returns a yes/no outcome, based on the last
 * notification row stored for the same device and event code. ShouldRun limits the handler to
 * battery status events. HandleServerMessage reads the earlier row through the devices data
 * manager, writes a new row when the incoming sequence is newer, and then picks its result.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Parsing;
using WeR.Infrastructure.Interfaces.ServerEvent;

namespace BL.Parsing
{
    public class PairedDeviceBatteryStatusSpecificEventHandler : IServerEventHandleExtension
    {
        private readonly IDevicesDataManagerAdl _devicesDataManagerAdl;
        public PairedDeviceBatteryStatusSpecificEventHandler(IDevicesDataManagerAdl devicesDataManagerAdl)
        {
            _devicesDataManagerAdl = devicesDataManagerAdl;
        }

        public bool ShouldRun(ServerEventTypesEnum eventType)
        {
            return eventType == ServerEventTypesEnum.PairedDeviceBatteryStatus;
        }

        public bool HandleServerMessage(IServerEvent serverEvent, string serializedEvent)
        {
            // The cast throws if the handler is called without ShouldRun having matched first.
            var batteryServerEvent = (IPairedDeviceBatteryStatusServerEvent) serverEvent;
            var batteryStatus = batteryServerEvent.BatteryStatus;
            var ehcpEvent = batteryServerEvent.GetAlertMessage().SpecificEvent.ehcpEvent;
            var batteryStatusDb = batteryStatus.ToDbString();

            var lastPanelDeviceNotifiedRow =
                _devicesDataManagerAdl.GetLastPanelDeviceNotifiedRow(batteryServerEvent.DeviceId, (int) ehcpEvent);
            // This is the first row for this device and event code. It is stored with the server's
            // UTC time, and the result is false.
            if(lastPanelDeviceNotifiedRow == null)
            {
                _devicesDataManagerAdl.SetPanelDeviceNotificationSent(
                    batteryServerEvent.DeviceId, ehcpEvent, batteryServerEvent.SequenceCalculated, "",
                    batteryStatusDb, serverEvent.ServerUtcTime);
                return false;
            }
            
            // For example, with a stored sequence of 5 and an incoming 7, the row is overwritten
            // with a null time. The result is true only when the status has not changed from the
            // stored one.
            if (lastPanelDeviceNotifiedRow.Sequence < batteryServerEvent.SequenceCalculated)
            {
                _devicesDataManagerAdl.SetPanelDeviceNotificationSent(
                    batteryServerEvent.DeviceId, ehcpEvent, batteryServerEvent.SequenceCalculated, "",
                    batteryStatusDb, null);

                return !batteryServerEvent.IsStateChanging(lastPanelDeviceNotifiedRow.Status);
            }

            // The stored sequence is equal or higher, so the event is a duplicate or arrived out
            // of order. Nothing is written and the result is true.
            return true;
        }

    }
}
