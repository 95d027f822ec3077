/*
 * Handles MobileBLEStatus events for the shared mobile-status base class. HandleSpecificEvent
 * reports the Bluetooth status as its database string and returns true only when Bluetooth is on,
 * which ends handling before the base class looks at stored notifications.
 */
using BL.Parsing.ServerEvents;
using PostSharp.Patterns.Diagnostics;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.ServerEvent;

namespace BL.Parsing
{
    public class MobileBLEStatusSpecificEventHandler : MobileApplicationStatusEventBase
    {
        public MobileBLEStatusSpecificEventHandler(IDevicesDataManagerAdl devicesDataManagerAdl) : base(devicesDataManagerAdl)
        {
        }
        [Log(AttributePriority = -1)]
        public override bool ShouldRun(ServerEventTypesEnum eventType)
        {
            return eventType == ServerEventTypesEnum.MobileBLEStatus;
        }

        [Log(AttributePriority = -1)]
        public override bool HandleSpecificEvent(IServerEvent serverEvent, out string status)
        {
            var mobileBLEstatusEvent = (IMobileBLEStatusServerEvent)serverEvent;
            var blueToothStatus = mobileBLEstatusEvent.BleServicesStatus;
            status = blueToothStatus.ToDbString();
            // With BleOn the base returns true at once; any other status goes on to the sequence
            // check.
            return blueToothStatus == BluetoothStatusTypes.BleOn;
        }
    }
}
