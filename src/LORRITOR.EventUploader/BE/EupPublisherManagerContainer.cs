/*
 * Groups a publisher wrapper, a consumer wrapper and a subscriber manager as plain settable
 * properties, with no behavior of its own.
 */
using LORRITOR.EventUploader.Infrastructure.Interfaces;

namespace LORRITOR.EventUploader.BE
{
    public class EupPublisherManagerContainer
    {
        public EupSubscriberWraperPublisher EupSubscriberWraperPublisher { get; set; }

        public ISubscriberManager SubscriberManager { get; set; }

        public EupSubscriberWraperConsumer EupSubscriberWraperConsumer { get; set; }
    }
}
