namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// A dial plan attribute of a panel information file, by its number.
    /// </summary>
    public enum PanelInformationRecordDialPlanAttributeTypeEnum
    {
        Id = 1,
        Sequence = 2,
        DialAttempts = 3
    }
}
