namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// The kind of an item of a panel information file, by the number the file gives it.
    /// </summary>
    public enum PanelInformationRecordAllItemTypeEnum
    {
        ActivitySensor = 1,
        SosAndSafety = 2,
        PanelConfiguration = 3,
        DialingDestination = 4,
        DialPlan = 5,
        MobileOperator = 6
    }
}
