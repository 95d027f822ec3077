/*
 * Turns an internal server message into a formatted value of the generic type for one subscriber,
 * using shared concurrent state.
 */
using System.Collections.Concurrent;
using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace LORRITOR.EventUploader.Common.Interfaces
{
    public interface IFormatter<TFormattedMessageType>
    {
        int SubscriberId { get; set; }
        TFormattedMessageType Serialize(IEupSubscriberManagerInternalServerMessagePayload message, ConcurrentDictionary<string, object> state);
    }
}
