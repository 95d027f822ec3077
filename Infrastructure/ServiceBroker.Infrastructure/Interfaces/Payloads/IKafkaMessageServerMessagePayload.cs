namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// A record of the external (iControl) system's Kafka topic: its JSON text.
    /// </summary>
    public interface IKafkaMessageServerMessagePayload : IServerMessagePayload
    {
        string Message { get; set; }
    }
}
