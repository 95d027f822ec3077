/*
 * Converts broker client-update payloads into user-update objects, with one ToEventArgs overload
 * per payload interface, picked at compile time by the payload's static type; each takes its event
 * name from the header's message type as text and copies the other fields over unchanged.
 */
using BL.Notifications.ClientUpdates;

using ServiceBroker.Infrastructure.Interfaces.Payloads.ClientUpdates;

using WeR.Infrastructure.ClientUpdates;

namespace BL.Notifications.ClientUpdates
{
    /// <summary>
    /// No overload checks for null, so a null payload or header throws NullReferenceException when
    /// Header is read.
    /// </summary>
    public static class UserUpdatesEventExt
    {
        public static GsmTestUserUpdate ToEventArgs(this IGsmReceptionTestClientUpdatePayload payload)
        {
            return new GsmTestUserUpdate(
                eventName: payload.Header.MessageType.ToString(),
                panelId: payload.PanelId,
                testSequenceId: payload.TestSequenceId,
                rssiLevel: payload.RssiLevel);
        }

        /// <summary>
        /// The start trigger and time limit pass through without conversion or range checks.
        /// </summary>
        public static TestModeStartUserUpdate ToEventArgs(this IPanelTestModeStartStatusClientUpdatePayload payload)
        {
            return new TestModeStartUserUpdate(
                eventName: payload.Header.MessageType.ToString(),
                panelId: payload.PanelId,
                startTrigger: payload.StartTrigger,
                timeLimit: payload.TimeLimit);
        }

        /// <summary>
        /// Only the event name and panel id are carried over.
        /// </summary>
        public static TestModeEndUserUpdate ToEventArgs(this IPanelTestModeEndStatusClientUpdatePayload payload)
        {
            return new TestModeEndUserUpdate(
                eventName: payload.Header.MessageType.ToString(),
                panelId: payload.PanelId);
        }

        /// <summary>
        /// The device result adds device id, tamper and low-battery flags, RF level and activity
        /// type.
        /// </summary>
        public static DeviceDetectionUserUpdate ToEventArgs(this IDeviceDetectionTestResultClientUpdatePayload payload)
        {
            return new DeviceDetectionUserUpdate(
                eventName: payload.Header.MessageType.ToString(),
                panelId: payload.PanelId,
                testSequenceId: payload.TestSequenceId,
                deviceId: payload.DeviceId,
                isTampered: payload.IsTampered,
                isBatteryLow: payload.IsBatteryLow,
                rfLevel: payload.RfLevel,
                activityType: payload.ActivityType);
        }
    }
}
