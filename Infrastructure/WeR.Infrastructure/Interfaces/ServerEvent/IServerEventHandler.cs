namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// Handles a new server event.
    /// </summary>
    public interface IServerEventHandler
    {
        void HandleNewEvent(IServerEvent serverEvent, string serializedServerEvent);
    }
}
