/*
 * Filter that lets every message through: AllowSend returns true whatever the message and state,
 * and IsFailed starts false.
 */
using System.Collections.Concurrent;
using LORRITOR.EventUploader.Common.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace LORRITOR.EventUploader.BE.Filters
{
    public class DefaultFilter : IFilter
    {
        public bool IsFailed { get; set;}

        // not used
        public int SubscriberId { get; set; }

        // not failed by default
        public DefaultFilter()
        {
            IsFailed = false;
        }

        public bool AllowSend(IEupSubscriberManagerInternalServerMessagePayload message, ConcurrentDictionary<string, object> state)
        {
            return true;
        }
    }
}
