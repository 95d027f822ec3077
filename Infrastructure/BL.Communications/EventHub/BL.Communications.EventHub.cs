// Types of BL.Communications.EventHub that nothing but a CoreIocInstaller registration names.
using System;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.KafkaEvents;

namespace BL.Communications.EventHub
{
    /// <summary>
    /// Has no members; it only gives the interface a concrete type.
    /// </summary>
    public class DeviceNotifiedStateEventData : IDeviceNotifiedStateEventData
    {
    }

    public class EventCloseFeedback : IEventCloseReasonFeedback
    {
    }

    public class EventHubProducerHandler : IEventHubProducerHandler
    {
    }

    /// <summary>
    /// Plain settable properties with no logic; the nullable ArmStateLatestTime stays null until a
    /// caller assigns a time, and the three flags default to false.
    /// </summary>
    public class ExternalSystemEventStateAndPreferences : IExternalSystemEventStateAndPreferences
    {
        public int AccountStateId { get; set; }
        public string ArmStateValue { get; set; }
        public DateTime? ArmStateLatestTime { get; set; }
        public bool IsSendNotification { get; set; }
        public bool IsSendOncePerState { get; set; }
        public bool IsSentPerState { get; set; }
    }

    /// <summary>
    /// Holds a state value and its latest time, each null until assigned.
    /// </summary>
    public class ExternalSystemEventStates : IExternalSystemEventStates
    {
        public DateTime? StateLatestTime { get; set; }
        public string StateValue { get; set; }
    }
}
