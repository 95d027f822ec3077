using LORRITOR.EventUploader.Common.Interfaces;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace LORRITOR.EventUploader.BE.Consumer
{
    /// <summary>
    /// The event uploader's entry: hands each event published to it (the alert handler's copies of alerts, channel
    /// "AlertHandler") to <see cref="IEupEventUploader"/>.
    /// </summary>
    public class EventUploaderMessageConsumer : IServiceBrokerMessageConsumerBlMessageHandler<IEupServerMessagePayload>
    {
        /// <summary>
        /// Name under which this consumer is registered.
        /// </summary>
        public const string RegistrationName = "EventUploader";

        private readonly IEupEventUploader _eventUploader;

        public EventUploaderMessageConsumer(IEupEventUploader eventUploader)
        {
            _eventUploader = eventUploader;
        }

        public MessageConsumerResponse HandleMessage(IEupServerMessagePayload message) => _eventUploader.HandleMessage(message);

        /// <summary>
        /// The untyped overload forwards via an as-cast, so a payload of another type reaches the
        /// uploader as null.
        /// </summary>
        public MessageConsumerResponse HandleMessage(IServerMessagePayload message) => HandleMessage(message as IEupServerMessagePayload);

        public void Dispose()
        {
        }
    }
}
