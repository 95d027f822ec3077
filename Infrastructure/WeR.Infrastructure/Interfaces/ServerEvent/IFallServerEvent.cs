namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// A fall.
    /// </summary>
    public interface IFallServerEvent : IServerEvent
    {

    }
}
