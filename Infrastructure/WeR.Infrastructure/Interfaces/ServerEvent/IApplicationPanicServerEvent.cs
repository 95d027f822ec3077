namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// A panic raised from the mobile application.
    /// </summary>
    public interface IApplicationPanicServerEvent : IServerEvent
    {

    }
}
