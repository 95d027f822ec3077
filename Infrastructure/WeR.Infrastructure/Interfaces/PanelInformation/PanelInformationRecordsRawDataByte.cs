namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// A panel information file as the bytes the panel sent.
    /// </summary>
    public class PanelInformationRecordsRawDataByte : PanelInformationRecordsRawDataBase
    {
        public override PanelInformationRecordsRawDataType RawDataType => PanelInformationRecordsRawDataType.ByteArray;

        public byte[] Data { get; set; }
    }
}
