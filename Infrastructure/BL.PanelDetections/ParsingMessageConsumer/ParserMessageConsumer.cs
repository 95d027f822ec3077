using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Interfaces.ServerEvent;

namespace BL.PanelDetections.ParsingMessageConsumer
{
    /// <summary>
    /// Hands the server events published to the "ParserActivities" channel to the server-event handler.
    /// </summary>
    public class ParserMessageConsumer : IServiceBrokerMessageConsumerBl<IServerEventServerMessagePayload>
    {
        public const string RegistrationName = "ParserMessageConsumer";

        private readonly IServerEventHandler _serverEventHandler;
        private ServiceBrokerMessageConverter<IServerEventServerMessagePayload> _messagePayloadConverter;

        public ParserMessageConsumer(IServerEventHandler serverEventHandler)
        {
            _serverEventHandler = serverEventHandler;
        }

        public ServiceBrokerMessageConverter<IServerEventServerMessagePayload> MessagePayloadConverter =>
            _messagePayloadConverter ??= new ServiceBrokerMessageConverter<IServerEventServerMessagePayload>();

        public MessageConsumerResponse HandleMessage(IServerMessagePayload message)
        {
            return HandleMessage(MessagePayloadConverter.GetMessage(message));
        }

        public MessageConsumerResponse HandleMessage(IServerEventServerMessagePayload message)
        {
            _serverEventHandler.HandleNewEvent(message.ServerEvent, message.SerialzedServerEvent);
            return MessageConsumerResponse.CreateOk();
        }

        public void Dispose()
        {
        }
    }
}
