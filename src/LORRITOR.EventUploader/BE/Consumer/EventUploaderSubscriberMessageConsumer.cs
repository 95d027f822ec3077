/*
 * Connects service broker message delivery to the cached subscriber manager for one subscriber id.
 * Init fetches the manager from the shared cache, and each incoming payload is checked with
 * ShouldSend and then passed to SendMessage. Init must run before any message is handled, because
 * the manager field starts null.
 */
using LORRITOR.EventUploader.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Interfaces.EventUploader;

namespace LORRITOR.EventUploader.BE.Consumer
{
    /// <summary>
    /// "The BL handler should know/contain the logic unit id"
    /// </summary>
    public class EventUploaderSubscriberMessageConsumer : IServiceBrokerMessageConsumerBlMessageHandler<IEupSubscriberManagerInternalServerMessagePayload>, IEupSubscriberWrapper
    {
        private ISubscriberManager _subscriberManager;

        public EventUploaderSubscriberMessageConsumer()
        {
        }

        /// <summary>
        /// Initializes the Event Uploader subscriber.
        /// </summary>
        /// <param name="subscriberId">The subscriber identifier.</param>
        public void Init(int subscriberId)
        {
            _subscriberManager = EupSubscriberManagerCache.Instance.Get(subscriberId);
        }

        /// <summary>
        /// Handles the message.
        /// </summary>
        /// <param name="message">The message.</param>
        public MessageConsumerResponse HandleMessage(IEupSubscriberManagerInternalServerMessagePayload message)
        {
            // A message the manager declines still gets an OK response, so it counts as handled
            // without being sent.
            if (!_subscriberManager.ShouldSend(message))
            {
                return MessageConsumerResponse.CreateOk();
            }

            return _subscriberManager.SendMessage(message);
        }

        public MessageConsumerResponse HandleMessage(IServerMessagePayload message)
        {
            // The as cast turns a payload of any other type into null before it reaches the typed
            // overload.
            return HandleMessage(message as IEupSubscriberManagerInternalServerMessagePayload);
        }

        /// <summary>
        /// Does not dispose the manager, because the cache shares it and disposes it in
        /// OnServiceStop.
        /// </summary>
        public void Dispose()
        {
             
        } 
    }
}
