namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// Handles a panel information file a panel sent.
    /// </summary>
    public interface IPanelInformationRecordsHandler
    {
        void HandleMessage<TRawData>(TRawData rawData) where TRawData : PanelInformationRecordsRawDataBase;
    }
}
