/*
 * Sends a formatted message for one subscriber and returns a boolean; a flag marks heartbeat
 * transmitters.
 */
using System.Collections.Concurrent;

namespace LORRITOR.EventUploader.Common.Interfaces;

public interface ITransmitter<TMessageType>
{
    int SubscriberId { get; set; }
    bool IsHeartbeatTransmitter { get; set; }
    bool Transmit(TMessageType serializedMessage, ConcurrentDictionary<string, object> state);
}
