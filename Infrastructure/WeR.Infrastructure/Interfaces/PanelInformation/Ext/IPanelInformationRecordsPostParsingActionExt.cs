namespace WeR.Infrastructure.Interfaces.PanelInformation.Ext
{
    /// <summary>
    /// Acts on a panel information file once it is parsed.
    /// </summary>
    public interface IPanelInformationRecordsPostParsingActionExt
    {
        void Handle(IPanelInformationRecords panelInformationRecords);
    }
}
