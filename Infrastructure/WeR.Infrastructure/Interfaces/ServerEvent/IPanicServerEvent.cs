namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// A panic.
    /// </summary>
    public interface IPanicServerEvent : IServerEvent
    {

    }
}
