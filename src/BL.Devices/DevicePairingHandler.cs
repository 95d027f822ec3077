/*
 * Unpairs a device from an account and deletes it, then tells registered extensions about the
 * deletion and the unpairing, and can text the device's phone. The phone number is read first,
 * while the device still exists. Extensions run only when the delete returns a record, but the SMS
 * depends only on the flag and a non-blank phone. The SMS text is chosen by vendor and by the
 * language of the account's first caregiver.
 */
using WeR.Infrastructure.Enums.Resources;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Device.Ext;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Resources;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.Sms;
using WeR.Infrastructure.Utilities.PhoneNumber;

namespace BL.Devices
{
    public class DevicePairingHandler : IDevicePairingHandler
    {
        private readonly IDevicesDataManagerAdl _devicesDataManager;
        private readonly ISmsMessageSender _smsMessageSender;
        private readonly IResourceLocalizedDataAccess _resourceLocalizedDataAccess;
        private readonly IUsersHandler _usersHandler;
        public DevicePairingHandler(IDevicesDataManagerAdl devicesDataManager, ISmsMessageSender smsMessageSender, IResourceLocalizedDataAccess resourceLocalizedDataAccess, IUsersHandler usersHandler)
        {
            _devicesDataManager = devicesDataManager;
            _smsMessageSender = smsMessageSender;
            _resourceLocalizedDataAccess = resourceLocalizedDataAccess;
            _usersHandler = usersHandler;
        }

        public void UnpairDeviceFromAccount(string account, IDeviceAdl device, int vendorId, bool sendSMS)
        {
            var phone = _devicesDataManager.GetUserMobileAppByDeviceId(device);

            var deleted = _devicesDataManager.UnpairAndDeleteDevice(account, device);
            if (deleted != null)
            {
                // Extensions are resolved from the container on each call. Deletion listeners get
                // the deleted record's id; unpairing listeners get the panel id (0 when the
                // account maps to no panel) and the deleted label.
                foreach (var ext in IocManager.Instance.ResolveAll<IDeviceSpecificDeletedNotifyExt>()) ext.Notify(deleted.Id);
                var panelId = IocManager.Instance.Resolve<IPanelsDataManagerAdl>().GetPanelIdByAccountIdentifier(account) ?? 0;
                foreach (var ext in IocManager.Instance.ResolveAll<IDeviceUnPairedNotifyExt>()) ext.Notify(panelId, deleted.Label);
            }

            if (sendSMS && !string.IsNullOrWhiteSpace(phone))
            {
                SendUnpairingAlertSMS(phone, vendorId, account);
            }
        }

        private void SendUnpairingAlertSMS(string phone, int vendorId, string account)
        {
            MobilePhoneNumberDto mobilePhoneNumberDto = PhoneValidation.CreateMobilePhoneNumberDtoFromString(phone);

            // Caregiver users only decide whether the SMS is sent and in which language; the
            // message goes to the device's phone, not to them. With no caregivers, nothing is
            // sent.
            var users = _usersHandler.GetUsersForAccount(account, 0, new List<AdlUserRolesEnum>()
            {
                AdlUserRolesEnum.CareGiver
            });

            if (users.Any())
            {
                var localizedResources = _resourceLocalizedDataAccess.GetLocalizedResourcesForEntityType(ResourceLocalizedEntityTypesEnum.LocalizedNotifications);
                var message = localizedResources.GetResource("UnpairedDeviceUmbrellaSMS", vendorId: vendorId, languageId: users.First().LanguageId);
                _smsMessageSender.Send(mobilePhoneNumberDto, message.Value);
            }
        }
    }
}
