/*
 * Declares the operations on an ADL panel account: reading and linking devices, starting and
 * ending tests, sending commands, setting the time zone, data synchronisation, communication
 * module end points, and checks for registering a device or mobile application. Most methods take
 * the panel account identifier as a string; some also take the panel id or the session user.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Entites.Account;
using WeR.Infrastructure.Entites.ADL;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.JsonEntities;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// The ADL panels' devices, commands and registrations.
    /// </summary>
    public interface IAdlPanelHandler
    {
        IExtendedUpdateMobileApplicationDetails UpdateMobileApplicationDetails(MobilePhoneNumberDto mobilePhoneNumber, IBaseAdlUser user);
        /// <summary>
        /// Maps a device identifier string to the int device id that methods such as
        /// ControlLockStatus take.
        /// </summary>
        int GetDeviceIdByDeviceIdentifier(string deviceIdentifier);
        IList<IDeviceAdl> GetDevices(string accountIdentifier, int panelId, AdlDevicesFilter filter);
        void SaveDeviceAssociations(string accountIdentifier, IDeviceAdl device);
        string GsmReceptionTestStart(IAdlSessionUser user, string accountIdentifier, int numberOfSamples);
        void InstallationTestModeStart(IAdlSessionUser user, string accountIdentifier, bool technicalVoiceAnnouncementsEnabled, int testModeTimeLimitMinutes, int technicalInformationEventsIntervalMinutes, int activityFilesIntervalMinutes);
        void InstallationTestModeEnd(IAdlSessionUser user, string accountIdentifier, bool testSuccess);
        void ControlLockStatus(IAdlSessionUser user, string accountIdentifier, int panelId, int deviceId, int commandState);
        /// <summary>
        /// Unlike the other command methods here, returns its status together with the command
        /// details.
        /// </summary>
        StatusResultWithCommandDetails SendCommandText(string accountIdentifier, int panelId, string commandCode, string commandText);
        void RemoveEndPointByPanelCommunicationModule(string account, PanelCommunicationModuleTypes communicationModuleTypeToRemove);
        void UpdateEndPointsByPanelCommunicationModule(string account, IPanelConfigurationCommunicationModule communicationModuleConfiguration);
        /// <summary>
        /// timeoutSeconds is 180, three minutes, when the caller omits it.
        /// </summary>
        string ActivitySensorTestStart(IAdlSessionUser user, string accountIdentifier, int deviceId, int timeoutSeconds = 180);
        /// <summary>
        /// isManual defaults to true; panelTimeZoneChangeInterval is passed separately from the
        /// time zone data.
        /// </summary>
        ResponseCode TimeZoneCommandSet(PanelTimeZoneData timeZone, string panelAccount, int panelTimeZoneChangeInterval, int panelId, bool isManual = true);
        ResponseCode SendDataSynchronisationCommand(string panelAccount);
        IExtendedDeviceWithRegistrationData GetValidDeviceForRegistration(string serialNumber, AdlHardwareDeviceTypeEnum hardwareDeviceType, PushNotificationBaseDataDto pushNotificationBaseData, MobilePhoneNumberDto mobilePhoneNumber);
        bool ServicePackageIsAffiliated(string account);
        /// <summary>
        /// Returns nothing, so a failed check can only be signalled by an exception.
        /// </summary>
        void ValidateHasPermissions(IDeviceWithRegistrationData deviceWithRegistrationData);
    }
}
