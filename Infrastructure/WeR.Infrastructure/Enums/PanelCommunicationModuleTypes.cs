namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// A communication module of a panel.
    /// </summary>
    public enum PanelCommunicationModuleTypes
    {
        NoCommunications,
        GSM,
        LTE,
        ESLCommunication,
        FireNetCommunication,
        TandAMCommunication
    }
}
