using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.Device;

namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// The device items of a panel information file and what they change.
    /// </summary>
    public interface IPanelInformationRecordItemCollection : IList<IPanelInformationRecordItem>
    {
        List<IDeviceAdl> ToDelete { get; set; }
        List<IDeviceAdl> ToUpdate { get; set; }
        List<string> NewDeviceIdentifiers { get; set; }
    }
}
