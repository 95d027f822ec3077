// Types of BL.Maintenance.ADLAccounts that nothing but a CoreIocInstaller registration names.
using System.Collections.Generic;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Interfaces.Account;
using WeR.Infrastructure.Interfaces.Settings.Adl;
using WeR.Infrastructure.Interfaces.Settings.NotificationPreferences;

namespace BL.Maintenance.ADLAccounts
{
    public class AccountComplianceNotification : IAccountComplianceNotification
    {
    }

    /// <summary>
    /// Holds the serial both as text and as a long; nothing here keeps the two in step.
    /// </summary>
    public class AccountDevice : IAccountDevice
    {
        public string SerialNumber { get; set; }
        public AdlHardwareDeviceTypeEnum HardwareDeviceType { get; set; }
        public long DecimalSerialNumber { get; set; }
    }

    /// <summary>
    /// TimeZone and DtmfCode are free strings; no format is checked here.
    /// </summary>
    public class AccountPanel : IAccountPanel
    {
        public string TimeZone { get; set; }
        public string DtmfCode { get; set; }
    }

    /// <summary>
    /// This class and the next both implement the same validator interface and are empty; only
    /// their class names set them apart.
    /// </summary>
    public class AccountStatusesAddOrUpdateValidatiorDisplayName : IAccountStatusesAddOrUpdateValidatior
    {
    }

    public class AccountStatusesAddOrUpdateValidatiorKeyId : IAccountStatusesAddOrUpdateValidatior
    {
    }

    /// <summary>
    /// Aggregates one account with its panels, users and devices; each list is null until assigned,
    /// and AccountDetails may be null too.
    /// </summary>
    public class AddAccountAndChildren : IAddAccountAndChildren
    {
        public IAccountDetails AccountDetails { get; set; }
        public List<IAccountPanel> Panels { get; set; }
        public List<IAccountUser> Users { get; set; }
        public List<IAccountDevice> Devices { get; set; }
    }

    /// <summary>
    /// Empty class, as are the validator and updater that follow.
    /// </summary>
    public class AdlAccountHandler : IAdlAccountHandler
    {
    }

    public class AdlAssociateUserToAccountValidator : IAdlAssociateUserToAccountValidator
    {
    }

    public class AffiliatedDeleteAccountUpdater : IDeleteAccountUpdater
    {
    }
}
