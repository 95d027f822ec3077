namespace ServiceBroker.Infrastructure.Enums
{
    /// <summary>
    /// What a consumer did with a message; Ok and ConsumeSucceeded acknowledge it.
    /// </summary>
    public enum MessageConsumerResponseTypes
    {
        Ok,
        ConsumeSucceeded,
        Failed,
        ERROR,
        InternalError,
        NotHandled,
        PayloadNotSupported,
        ReturnToSender
    }
}
