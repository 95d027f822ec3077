namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// A panel configuration attribute of a panel information file, by its number.
    /// </summary>
    public enum PanelInformationRecordPanelConfigurationAttributeTypeEnum
    {
        AiActActivityInterval = 1,
        AiNoaActivityInterval = 2,
        PeriodicTestInterval = 3,
        TfcfOperMode = 4,
        GSMCommEnb = 5,
        LTECommEnb = 6
    }
}
