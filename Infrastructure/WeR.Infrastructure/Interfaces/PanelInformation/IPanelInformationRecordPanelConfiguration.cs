namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// The panel configuration item of a panel information file.
    /// </summary>
    public interface IPanelInformationRecordPanelConfiguration
    {
        int ActivityReportIntervalMinutes { get; set; }
        int NoActivityReportInterval { get; set; }
        int? PeriodicTestPeriod { get; set; }
        bool ClearPossibleFallFromSameActivityType { get; set; }
        IPanelConfigurationCommunicationModule CommunicationModules { get; }
    }
}
