/*
 * Decides for one subscriber whether a message may be sent, with a shared concurrent state
 * dictionary.
 */
using System.Collections.Concurrent;
using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace LORRITOR.EventUploader.Common.Interfaces;

public interface IFilter
{
    int SubscriberId { get; set; }
    bool AllowSend(IEupSubscriberManagerInternalServerMessagePayload message, ConcurrentDictionary<string, object> state);
}
