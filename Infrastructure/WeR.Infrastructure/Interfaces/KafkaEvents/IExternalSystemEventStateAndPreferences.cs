using System;

namespace WeR.Infrastructure.Interfaces.KafkaEvents
{
    /// <summary>
    /// An account's state for an event's kind, its arm state and its notification preferences.
    /// </summary>
    public interface IExternalSystemEventStateAndPreferences
    {
        int AccountStateId { get; set; }
        string ArmStateValue { get; set; }
        DateTime? ArmStateLatestTime { get; set; }
        bool IsSendNotification { get; set; }
        bool IsSendOncePerState { get; set; }
        bool IsSentPerState { get; set; }
    }
}
