namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// The configuration of one communication module of a panel.
    /// </summary>
    public interface IPanelConfigurationCommunicationModule
    {
    }
}
