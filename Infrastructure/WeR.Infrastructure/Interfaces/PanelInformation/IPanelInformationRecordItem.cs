using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.Device;

namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// A device item of a panel information file.
    /// </summary>
    public interface IPanelInformationRecordItem
    {
        IDeviceAdl Device { get; set; }
        PanelInformationRecordRecordTypeEnum ItemType { get; }
        void FillAttributes(List<KeyValuePair<PanelInformationRecordAttributeTypeEnum, string>> attributes);
    }
}
