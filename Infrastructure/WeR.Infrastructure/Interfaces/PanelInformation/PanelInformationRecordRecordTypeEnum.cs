namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// The kind of a device item of a panel information file; the item classes are registered by its name.
    /// </summary>
    public enum PanelInformationRecordRecordTypeEnum
    {
        ActivitySensor,
        SosAndSafety
    }
}
