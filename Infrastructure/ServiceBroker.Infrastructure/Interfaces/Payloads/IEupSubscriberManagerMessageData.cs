namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// A subscriber's event as its formatter made it, kept with the event so that a retry sends it again unchanged.
    /// </summary>
    public interface IEupSubscriberManagerMessageData<TMessageType>
    {
        TMessageType SerializedMessage { get; set; }
    }
}
