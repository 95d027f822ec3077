namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// Parses a panel information file by the parser for its raw data form.
    /// </summary>
    public interface IPanelInformationRecordsParserFactory
    {
        IPanelInformationRecords Parse(PanelInformationRecordsRawDataBase rawData);
    }
}
