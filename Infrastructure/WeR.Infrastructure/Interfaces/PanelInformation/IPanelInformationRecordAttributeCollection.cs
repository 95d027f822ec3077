using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// The attributes of a device, by attribute type.
    /// </summary>
    public interface IPanelInformationRecordAttributeCollection : IDictionary<PanelInformationRecordAttributeTypeEnum, string>
    {
    }
}
