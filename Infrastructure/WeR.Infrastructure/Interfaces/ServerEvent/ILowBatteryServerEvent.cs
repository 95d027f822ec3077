namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// A device's battery is low.
    /// </summary>
    public interface ILowBatteryServerEvent : IServerEvent
    {

    }
}
