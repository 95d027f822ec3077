using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A communication channel of the panel failed (event code TCF, open).
    /// </summary>
    public interface IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT : IEHCP_EVENT_MESSAGE
    {
        PanelCommunicationModuleTypes Channel { get; set; }
        string Reason { get; set; }
        int TimeSinceFailure { get; set; }
    }
}
