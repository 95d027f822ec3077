namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// Parses panel information files of one raw data form.
    /// </summary>
    public interface IPanelInformationRecordsParser
    {
        IPanelInformationRecords Parse(PanelInformationRecordsRawDataBase rawData);
    }
}
