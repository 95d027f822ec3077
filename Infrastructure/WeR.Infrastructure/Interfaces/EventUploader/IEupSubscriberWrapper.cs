namespace WeR.Infrastructure.Interfaces.EventUploader
{
    /// <summary>
    /// A consumer that serves one event-uploader subscriber.
    /// </summary>
    public interface IEupSubscriberWrapper
    {
        void Init(int subscriberId);
    }
}
