namespace LORRITOR.EventUploader.Infrastructure.Interfaces
{
    /// <summary>
    /// A subscriber manager for the subscriber's formatted message type and heartbeat message type.
    /// </summary>
    public interface ISubscriberManagerMessages<TFormattedMessageType, THeartbeatMessgeType>
    {
    }
}
