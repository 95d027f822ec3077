namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// The raw data of a panel information file.
    /// </summary>
    public abstract class PanelInformationRecordsRawDataBase
    {
        public abstract PanelInformationRecordsRawDataType RawDataType { get; }
    }
}
