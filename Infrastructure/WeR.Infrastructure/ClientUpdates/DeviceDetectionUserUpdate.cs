/*
 * An immutable UserUpdate carrying one device's report within a test sequence: tamper and
 * low-battery flags, RF level and activity type. These sit alongside the event name and panel id
 * kept by the base class. Every value is stored as given, without checks.
 */
namespace WeR.Infrastructure.ClientUpdates
{
    public class DeviceDetectionUserUpdate : UserUpdate
    {
        public DeviceDetectionUserUpdate(string eventName, int panelId, int testSequenceId, int deviceId, bool isTampered,
            bool isBatteryLow, int rfLevel, int activityType)
            : base(eventName, panelId)
        {
            TestSequenceId = testSequenceId;
            DeviceId = deviceId;
            IsTampered = isTampered;
            IsBatteryLow = isBatteryLow;
            RfLevel = rfLevel;
            ActivityType = activityType;
        }

        public int TestSequenceId { get; }
        public int DeviceId { get; }
        public bool IsTampered { get; }
        public bool IsBatteryLow { get; }
        public int RfLevel { get; }
        public int ActivityType { get; }
    }
}
