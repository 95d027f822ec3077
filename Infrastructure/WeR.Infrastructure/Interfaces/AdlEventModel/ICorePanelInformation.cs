using LORRITOR.Zeus.Core.Model.Enums;
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// What a panel message tells of its panel.
    /// </summary>
    public interface ICorePanelInformation
    {
        string Account { get; set; }
        PanelServicePackages PanelServicePackage { get; set; }
        PanelDeviceTypes DeviceType { get; set; }
    }
}
