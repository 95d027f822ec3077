using LORRITOR.Zeus.Core.Model.Enums;
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// The panel a service package is checked against.
    /// </summary>
    public class ServicePackagePanelWareTypeDto
    {
        public PanelServicePackages PanelServicePackage { get; set; }
        public PanelDeviceTypes PanelDeviceType { get; set; }
    }
}
