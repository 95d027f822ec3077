/*
 * Shared handling for mobile application status events. HandleServerMessage first calls the
 * subclass's HandleSpecificEvent, and only when that returns false does it reach
 * UpdateAndSendEvent. That method looks up the last notified row for the device and alert event
 * type. It records a notification when no row exists or when the incoming calculated sequence is
 * newer, then picks the return value from the lookup and any state change.
 */
using BL.Parsing.ServerEvents;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.Parsing;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.ServerEvent;
using PostSharp.Patterns.Diagnostics;


namespace BL.Parsing.ServerEvents
{
    public abstract class MobileApplicationStatusEventBase : IServerEventHandleExtension
    {
        private readonly IDevicesDataManagerAdl _devicesDataManagerAdl;

        protected MobileApplicationStatusEventBase(IDevicesDataManagerAdl devicesDataManagerAdl)
        {
            _devicesDataManagerAdl = devicesDataManagerAdl;
        }

        [Log(AttributePriority = -1)]
        private bool UpdateAndSendEvent(IServerEvent mobileAppEvent, string currentEventStatusEnum)
        {
            // The alert's ehcp event is the lookup key (cast to int) and is also the value stored
            // with the notification.
            var eventType = mobileAppEvent.GetAlertMessage().SpecificEvent.ehcpEvent;

            var lastEventRow = _devicesDataManagerAdl.GetLastMobileApplicationNotifiedRow(mobileAppEvent.DeviceId, (int)eventType);

            // First notification for this device and event type: it is recorded and false is
            // returned.
            if (lastEventRow == null)
            {
                _devicesDataManagerAdl.SetMobileApplicationNotificationSent(mobileAppEvent.DeviceId, eventType, mobileAppEvent.SequenceCalculated, string.Empty, currentEventStatusEnum);
                return false;
            }

            // Only a strictly newer sequence is recorded. For example, with 5 stored, 6 is
            // recorded and 5 or 4 falls through to return true.
            if (lastEventRow.Sequence < mobileAppEvent.SequenceCalculated)
            {
                _devicesDataManagerAdl.SetMobileApplicationNotificationSent(mobileAppEvent.DeviceId, eventType, mobileAppEvent.SequenceCalculated, string.Empty, currentEventStatusEnum);
                if (mobileAppEvent is IServerEventStateChanging)
                {
                    // A state-changing event returns false when its state differs from the stored
                    // status; other newer events return true.
                    return !((IServerEventStateChanging)mobileAppEvent).IsStateChanging(lastEventRow.Status);
                }
            }
            return true;
        }

        [Log(AttributePriority = -1)]
        public bool HandleServerMessage(IServerEvent serverEvent, string serializedEvent)
        {
            // The status string from the subclass is used only when HandleSpecificEvent returns
            // false.
            if (HandleSpecificEvent(serverEvent, out var  currentEventStatusEnum))
            {
                return true;
            }

            return UpdateAndSendEvent(serverEvent, currentEventStatusEnum);
        }
        public abstract bool HandleSpecificEvent(IServerEvent serverEvent, out string status);
        public abstract bool ShouldRun(WeR.Infrastructure.Enums.Adl.ServerEventTypesEnum eventType);
    }
}
