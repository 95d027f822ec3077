namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A communication channel of the panel was restored (event code TCF, restore).
    /// </summary>
    public interface IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT_RESTORE : IEHCP_EVENT_MESSAGE
    {
        WeR.Infrastructure.Enums.PanelCommunicationModuleTypes Channel { get; set; }
        string Reason { get; set; }
        int TimeSinceFailure { get; set; }
    }
}
