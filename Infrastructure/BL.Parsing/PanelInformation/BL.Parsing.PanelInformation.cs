// Types of BL.Parsing.PanelInformation that nothing but a CoreIocInstaller registration names.
using LORRITOR.Zeus.Core.Model.Enums;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Notification;

namespace BL.Parsing.PanelInformation
{
    /// <summary>
    /// Holds an account with the panel's service package and device type as plain settable values;
    /// nothing here checks them or ties them to each other.
    /// </summary>
    public class CorePanelInformation : ICorePanelInformation
    {
        public string Account { get; set; }
        public PanelServicePackages PanelServicePackage { get; set; }
        public PanelDeviceTypes DeviceType { get; set; }
    }

    /// <summary>
    /// Declares no members of its own.
    /// </summary>
    public class NotificationSenderInformation : INotificationSenderInformation
    {
    }
}
