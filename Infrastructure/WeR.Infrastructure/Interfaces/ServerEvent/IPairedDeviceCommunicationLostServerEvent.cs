namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// A paired device stopped communicating.
    /// </summary>
    public interface IPairedDeviceCommunicationLostServerEvent : IServerEvent
    {
    }
}
