namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// A header attribute of a panel information file.
    /// </summary>
    public enum PanelInformationRecordsFileHeaderAttributeTypeEnum
    {
        AccountId,
        DevInfo,
        FileId,
        BatchId,
        PanelVersion,
        ProdPcbVersion,
        ProdBomVersion,
        ProdRadioFrequency,
        ProdLine,
        ProdWeek,
        ProdYear,
        ProdSupportInfo,
        ProdA2dVersion,
        ProdDigRevision,
        ProdSerialNumber,
        OnboardCommunicationModules,
        EnabledCommunicationModules,
        SPLIT_DATE,
        INTERNAL_ID_NUMBER,
        FILE_TYPE
    }
}
