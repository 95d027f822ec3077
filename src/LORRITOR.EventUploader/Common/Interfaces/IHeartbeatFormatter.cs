/*
 * Builds one subscriber's heartbeat message from shared concurrent state alone, with no input
 * message.
 */
using System.Collections.Concurrent;

namespace LORRITOR.EventUploader.Common.Interfaces
{
    public interface IHeartbeatFormatter<THeartbeatMessge>
    {
        int SubscriberId { get; set; }
        THeartbeatMessge GetMessage(ConcurrentDictionary<string, object> state);
    }
}
