namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// Keeps server events.
    /// </summary>
    public interface IServerEventsDataAccess
    {
        void SaveServerEvents(IServerEvent serverEvent, string serializedEvent);
    }
}
