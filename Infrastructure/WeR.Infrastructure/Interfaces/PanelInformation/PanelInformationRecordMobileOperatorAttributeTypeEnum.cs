namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// A mobile operator attribute of a panel information file, by its number.
    /// </summary>
    public enum PanelInformationRecordMobileOperatorAttributeTypeEnum
    {
        Id = 1,
        NetworkCode = 2,
        Apn = 3,
        User = 4,
        Password = 5
    }
}
