/*
 * Maps each header attribute type to its string value. It also carries a separate string-keyed
 * collection whose AddAttribute overwrites any existing key.
 */
using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// The header attributes of a panel information file.
    /// </summary>
    public interface IPanelInformationRecordHeaderAttributeCollection : IDictionary<PanelInformationRecordsFileHeaderAttributeTypeEnum, string>
    {
        PanelInformationRecordPanelConfigurationAttributeCollection AdditionalAttributeCollection { get; }
        void AddOrUpdate(PanelInformationRecordsFileHeaderAttributeTypeEnum attributeType, string value);
    }
}
