namespace ServiceBroker.Infrastructure.Interfaces.Consumer
{
    /// <summary>
    /// A consumer of one payload type that turns the payloads it receives into that type with its converter.
    /// </summary>
    public interface IServiceBrokerMessageConsumerBl<TPayload> : IServiceBrokerMessageConsumerBlMessageHandler<TPayload>
    {
        ServiceBrokerMessageConverter<TPayload> MessagePayloadConverter { get; }
    }
}
