/*
 * Data holder for one retry entry, pairing the serialized message with its source EventsMessage,
 * ids and retry timing. Created is set to local time on construction, while NextRetry must be set
 * by the caller.
 */
using LORRITOR.Bumblebee.Events;

namespace LORRITOR.EventUploader
{
    public class SubscriptionQueueMessage<TMessageType>
    {
        public int EventId { get; set; }

        public Guid TransmissionId { get; set; }

        public TMessageType SerializedMessage { get; set; }

        public EventsMessage BBEventMessage { get; set; }

        public DateTimeOffset NextRetry { get; set; }

        public DateTimeOffset Created { get; set; }

        public int Counter { get; set; }

        public SubscriptionQueueMessage()
        {
            Created = DateTimeOffset.Now;
        }
    }
}
