namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// A paired device communicates again.
    /// </summary>
    public interface IPairedDeviceCommunicationOkServerEvent : IServerEvent
    {

    }
}
