namespace LORRITOR.EventUploader.Infrastructure.Interfaces
{
    /// <summary>
    /// The subscriber managers by subscriber id, made on first use.
    /// </summary>
    public interface IEupSubscriberManagerCache
    {
        ISubscriberManager Get(int id);

        void Remove(int id);
    }
}
