namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// The personal alarm is not worn.
    /// </summary>
    public interface IEpaNotWornServerEvent : IServerEvent
    {

    }
}
