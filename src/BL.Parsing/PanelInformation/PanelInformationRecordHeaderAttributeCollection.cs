/*
 * Header attributes keyed by type, one value each, plus a separate collection of panel
 * configuration attributes.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.PanelInformation;

namespace BL.Parsing.PanelInformation
{
    public class PanelInformationRecordHeaderAttributeCollection
        : Dictionary<PanelInformationRecordsFileHeaderAttributeTypeEnum, string>, IPanelInformationRecordHeaderAttributeCollection
    {
        public PanelInformationRecordPanelConfigurationAttributeCollection AdditionalAttributeCollection { get; } = new PanelInformationRecordPanelConfigurationAttributeCollection();

        public void AddOrUpdate(PanelInformationRecordsFileHeaderAttributeTypeEnum attributeType, string value)
        {
            // The indexer overwrites an existing key instead of throwing, as Add would on a
            // duplicate.
            this[attributeType] = value;
        }
    }
}
