namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// A paired device's battery is OK again.
    /// </summary>
    public interface IPairedDeviceBatteryOkServerEvent : IServerEvent
    {

    }
}
