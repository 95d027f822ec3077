using System;

namespace WeR.Infrastructure.Interfaces.KafkaEvents
{
    /// <summary>
    /// The last state an account's external system reported for an event's kind.
    /// </summary>
    public interface IExternalSystemEventStates
    {
        DateTime? StateLatestTime { get; set; }
        string StateValue { get; set; }
    }
}
