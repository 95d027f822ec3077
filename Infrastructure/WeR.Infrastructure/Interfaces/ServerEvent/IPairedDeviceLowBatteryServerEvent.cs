namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// A paired device's battery is low.
    /// </summary>
    public interface IPairedDeviceLowBatteryServerEvent : IServerEvent
    {

    }
}
