/*
 * Lists the header attributes, each tagged with a code, a usual value length and value part
 * lengths, which the extension methods read by reflection.
 */
namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// A header attribute of a panel information file.
    /// </summary>
    public enum PanelInformationRecordsFileHeaderAttributeTypeEnum
    {
        [InformationFileAttributeEnumMetadata("ACT", 8)]
        AccountId,
        /// <summary>
        /// Split into two parts of 2, so GetValuesLengths returns [2, 2] whatever length it is
        /// passed; attributes without parts, such as AccountId, return only the passed length.
        /// </summary>
        [InformationFileAttributeEnumMetadata("DEV", 4, 2, 2)]
        DevInfo,
        [InformationFileAttributeEnumMetadata("FIL", 8)]
        FileId,
        [InformationFileAttributeEnumMetadata("BTH", 8)]
        BatchId,
        /// <summary>
        /// Four parts of 2 each, which add up to its usual length of 8.
        /// </summary>
        [InformationFileAttributeEnumMetadata("VER", 8, 2, 2, 2, 2)]
        PanelVersion,
        [InformationFileAttributeEnumMetadata("PCB", 2)]
        ProdPcbVersion,
        [InformationFileAttributeEnumMetadata("BOM", 2)]
        ProdBomVersion,
        [InformationFileAttributeEnumMetadata("PRF", 8)]
        ProdRadioFrequency,
        [InformationFileAttributeEnumMetadata("PLN", 2)]
        ProdLine,
        [InformationFileAttributeEnumMetadata("PWK", 2)]
        ProdWeek,
        [InformationFileAttributeEnumMetadata("PYR", 2)]
        ProdYear,
        [InformationFileAttributeEnumMetadata("PSI", 2)]
        ProdSupportInfo,
        [InformationFileAttributeEnumMetadata("A2V", 2)]
        ProdA2dVersion,
        [InformationFileAttributeEnumMetadata("DRV", 2)]
        ProdDigRevision,
        [InformationFileAttributeEnumMetadata("PSN", 12)]
        ProdSerialNumber,
        [InformationFileAttributeEnumMetadata("OCM", 2)]
        OnboardCommunicationModules,
        [InformationFileAttributeEnumMetadata("ECM", 2)]
        EnabledCommunicationModules,
        [InformationFileAttributeEnumMetadata("SDT", 8)]
        SPLIT_DATE,
        [InformationFileAttributeEnumMetadata("IIN", 20)]
        INTERNAL_ID_NUMBER,
        /// <summary>
        /// Every member carries the metadata attribute, so GetAttributeCode never falls back to the
        /// upper-cased member name for these; without its tag, this member's code would become
        /// FILE_TYPE instead of TYP.
        /// </summary>
        [InformationFileAttributeEnumMetadata("TYP", 9)]
        FILE_TYPE
    }
}
