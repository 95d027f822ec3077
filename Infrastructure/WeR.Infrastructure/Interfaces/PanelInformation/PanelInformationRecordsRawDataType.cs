namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// The form of a panel information file's raw data; the parsers are registered by its name.
    /// </summary>
    public enum PanelInformationRecordsRawDataType
    {
        ByteArray
    }
}
