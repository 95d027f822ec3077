/*
 * Coordinates panel commands, mobile device registration and phone number changes for ADL
 * accounts. Stored data is handled by the device and panel data managers, and panel commands go
 * through the facade executor. Each command method first asks the executor for the panel's
 * preferred sending channel, which also returns the operation identifier that goes with the
 * command. Most of them turn any response other than Success into a BaseServerException that
 * carries the response code. Phone number changes follow one path: the previous numbers are read,
 * the new number is stored, and if the account's service package has an Affiliated setting the
 * change is sent to the affiliated handler. When that step reports failure, a
 * MobilePhoneNumberProvisioningFail server event is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Communication.Affiliated;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Entites.Account;
using WeR.Infrastructure.Entites.ADL;
using WeR.Infrastructure.Entites.TimeZone;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.ADL;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.ExternalParty;
using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Device.Ext;
using WeR.Infrastructure.Interfaces.ExternalParty.Communication.Affiliated;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.Interfaces.Security;
using WeR.Infrastructure.Interfaces.ServerEvent;
using WeR.Infrastructure.Interfaces.TimeZone;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.JsonEntities;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.ServicePackages;
using WeR.Infrastructure.SystemParameters;
using WeR.Infrastructure.Utilities.PhoneNumber;

namespace BL.Devices.ADL
{
    /// <summary>
    /// Most methods wrap their work in a catch that rethrows the same exception, so callers see the
    /// original type and stack. UpdateAffiliated is the exception: there, failures of the
    /// affiliated step become a Failed result.
    /// </summary>
    public class AdlPanelHandler : IAdlPanelHandler
    {
        /// <summary>
        /// Name of the system parameter that ValidateTimeWindow loads from the
        /// RegisterDeviceParameters section. Its value is a number of seconds added to the
        /// registration start time.
        /// </summary>
        private const string RegistrationWindowTimeKey = "RegistrationWindowTime";
        private readonly IDevicesDataManagerAdl _devicesDataManagerAdl;
        private readonly IFacadeCommandsExecutor _facadeCommandsExecutor;
        private readonly ISecurityTokenHandler _securityTokenHandler;
        private readonly IPanelsDataManagerAdl _panelsDataManagerAdl;
        private readonly ISystemParametersDataManager _systemParametersDataManager;
        private IServicePackageDataAccess _servicePackageDataAccess;
        /// <summary>
        /// Only ValidateTimeWindow writes to this logger, to warn when the registration window
        /// parameter cannot be loaded.
        /// </summary>
        private Logger _logger = new Logger(typeof(AdlPanelHandler), WeRLogicalUnit.ADL);
        /// <summary>
        /// Resolved from the container when the handler is constructed, not passed to the
        /// constructor. It is used only to build the payload for provisioning-fail events.
        /// </summary>
        private readonly IServerMessagePayloadFactory _serverMessagePayloadFactory = IocManager.Instance.Resolve<IServerMessagePayloadFactory>();
        /// <summary>
        /// Also resolved at construction. It supplies the panel and server times, local and UTC,
        /// stamped on the provisioning-fail event.
        /// </summary>
        private readonly ITimeZoneEventHandler _timeZoneEventHandler = IocManager.Instance.Resolve<ITimeZoneEventHandler>();
        private readonly IAffiliatedHandler _affiliatedHandler;

        #region Ctor
        public AdlPanelHandler(IDevicesDataManagerAdl devicesDataManagerAdl, IFacadeCommandsExecutor facadeCommandsExecutor, ISecurityTokenHandler securityTokenHandler,
            IPanelsDataManagerAdl panelsDataManagerAdl, ISystemParametersDataManager systemParametersDataManager, IAffiliatedHandler affiliatedHandler,
            IServicePackageDataAccess servicePackageDataAccess)
        {
            _devicesDataManagerAdl = devicesDataManagerAdl;
            _facadeCommandsExecutor = facadeCommandsExecutor;
            _securityTokenHandler = securityTokenHandler;
            _panelsDataManagerAdl = panelsDataManagerAdl;
            _systemParametersDataManager = systemParametersDataManager;
            _affiliatedHandler = affiliatedHandler;
            _servicePackageDataAccess = servicePackageDataAccess;
        }
        #endregion Ctor

        /// <summary>
        /// ExternalResult on the returned object, which is resolved fresh from the container, is
        /// set only on the invalid path and the affiliated path. Otherwise it keeps whatever value
        /// the resolved object starts with.
        /// </summary>
        public IExtendedUpdateMobileApplicationDetails UpdateMobileApplicationDetails(MobilePhoneNumberDto mobilePhoneNumber, IBaseAdlUser user)
        {
            try
            {
                var result = IocManager.Instance.Resolve<IExtendedUpdateMobileApplicationDetails>();

                // An invalid number returns at once with Invalid, before anything is read or
                // written.
                if (!PhoneValidation.IsValidNumber(mobilePhoneNumber))
                {
                    result.ExternalResult = ExternalPartyResult.Invalid;
                    return result;
                }

                // These numbers are read before the update on the next line runs, so they reflect
                // the stored state before this change. The affiliated handler later receives them
                // as the old numbers.
                var oldMobilePhoneNumbers = _devicesDataManagerAdl.GetMobilePhoneNumbersInLocalFormat(user.UserId);
                _devicesDataManagerAdl.UpdateMobileApplicationDetails(mobilePhoneNumber, user);
                //------------Affiliated-------  Sends the CS an updated mobile number who registered to paired device
                var account = _panelsDataManagerAdl.GetAccountNumberByResident(user.UserId);
                //check if affiliated - check if package is affiliated
                if (ServicePackageIsAffiliated(account))
                {
                    // Exceptions thrown by the affiliated update propagate to the caller here,
                    // unlike in UpdateAffiliated, where they are turned into Failed.
                    result.ExternalResult = UpdatAffiliatedeMobilePhoneNumber(user.UserId, mobilePhoneNumber, oldMobilePhoneNumbers);

                    // The new number is already saved locally by this point. A Failed result
                    // therefore raises a provisioning-fail event instead of undoing the save.
                    if (result.ExternalResult == ExternalPartyResult.Failed)
                    {
                        CreateMobilePhoneNumberParametersForEvent(mobilePhoneNumber, account);
                    }
                }

                return result;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Collects the panel id and the paired device identifier for the account and number, then
        /// raises the provisioning-fail event. Both UpdateMobileApplicationDetails and
        /// UpdateAffiliated call it.
        /// </summary>
        private void CreateMobilePhoneNumberParametersForEvent(MobilePhoneNumberDto mobilePhoneNumber, string account)
        {
            try
            {
                var panelId = _panelsDataManagerAdl.GetPanelIdByAccountIdentifier(account);
                var deviceRowId = _devicesDataManagerAdl.GetPairedDeviceIdentifierByMobilePhoneNumber(mobilePhoneNumber, account);
                // A missing panel id becomes 0, so the event is still sent with PanelId 0, and the
                // time zone lookup also receives 0.
                SendeMobilePhoneNumberProvisioningFailEvent(panelId ?? 0, account, deviceRowId, mobilePhoneNumber.NationalNumber);

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a server message payload around the event and hands it to the server event
        /// handler, which is resolved from the container on every call.
        /// </summary>
        private void SendeMobilePhoneNumberProvisioningFailEvent(int panelId, string account, string deviceRowId, string phoneNumber)
        {
            try
            {
                var serverEventHandler = IocManager.Instance.Resolve<IServerEventHandler>();
                var serverEventServerMessagePayload = _serverMessagePayloadFactory.Build<IServerEventServerMessagePayload>();
                // HandleNewEvent on the next line gets both this event and the payload's
                // SerialzedServerEvent, which is read after this assignment.
                serverEventServerMessagePayload.ServerEvent = CreateMobilePhoneNumberProvisioningFailEvent(account, deviceRowId, panelId, phoneNumber);
                serverEventHandler.HandleNewEvent(serverEventServerMessagePayload.ServerEvent, serverEventServerMessagePayload.SerialzedServerEvent);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a MobilePhoneNumberProvisioningFail event with the panel, account, device and new
        /// number, stamped with panel and server times, and with Server as sender id and type.
        /// </summary>
        private IServerEvent CreateMobilePhoneNumberProvisioningFailEvent(string account, string deviceRowId, int panelId, string phoneNumber)
        {
            IServerEvent serverEvent;
            var serverEventFactory = IocManager.Instance.Resolve<IServerEventFactory>();
            // The time zone data is fetched before the type check, so the lookup runs even when
            // the cast below fails.
            var panelTimeZoneData = _timeZoneEventHandler.HandleEventTimeZone(panelId);
            var serverEventOriginal = serverEventFactory.CreateServerEvent(ServerEventTypesEnum.MobilePhoneNumberProvisioningFail, null);
            // If the factory returns an object that does not implement
            // IMobilePhoneNumberProvisioningFail, the as cast yields null. The method then returns
            // null without setting any field.
            var mobilePhoneNumberProvisioningFail = serverEventOriginal as IMobilePhoneNumberProvisioningFail;
            if (mobilePhoneNumberProvisioningFail != null)
            {
                mobilePhoneNumberProvisioningFail.PanelId = panelId;
                mobilePhoneNumberProvisioningFail.Account = account;

                mobilePhoneNumberProvisioningFail.DeviceId = deviceRowId;
                mobilePhoneNumberProvisioningFail.NewPhoneNumber = phoneNumber;

                // The panel local and UTC times and the server times on the next lines all come
                // from the single time zone lookup above.
                mobilePhoneNumberProvisioningFail.LocalTime = panelTimeZoneData.PanelTime;
                mobilePhoneNumberProvisioningFail.UtcTime = panelTimeZoneData.PanelUtcTime;

                mobilePhoneNumberProvisioningFail.ServerTime = panelTimeZoneData.ServerTime;
                mobilePhoneNumberProvisioningFail.ServerUtcTime = panelTimeZoneData.ServerUtcTime;

                mobilePhoneNumberProvisioningFail.SenderId = "Server";
                mobilePhoneNumberProvisioningFail.SenderType = "Server";
            }
            serverEvent = mobilePhoneNumberProvisioningFail;
            return serverEvent;
        }

        public int GetDeviceIdByDeviceIdentifier(string deviceIdentifier)
        {
            try
            {
                return _devicesDataManagerAdl.GetDeviceIdByDeviceIdentifier(deviceIdentifier);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public IList<IDeviceAdl> GetDevices(string accountIdentifier, int panelId, AdlDevicesFilter filter)
        {
            try
            {
                return _devicesDataManagerAdl.GetDevices(accountIdentifier, panelId, filter);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The associations are saved first, then each registered IDeviceAssociationNotifyExt is
        /// notified in the order ResolveAll returns them. If the save throws, no extension is
        /// notified; if one extension throws, later ones are skipped and the exception reaches the
        /// caller.
        /// </summary>
        public void SaveDeviceAssociations(string accountIdentifier, IDeviceAdl device)
        {
            try
            {
                _devicesDataManagerAdl.SaveDeviceAssociations(accountIdentifier, device);
                foreach (var ext in IocManager.Instance.ResolveAll<IDeviceAssociationNotifyExt>()) ext.OnDeviceAssociationUpdated(device, accountIdentifier);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Starts a GSM reception test and returns, as decimal text, the random main identifier
        /// sent with the command.
        /// </summary>
        public string GsmReceptionTestStart(IAdlSessionUser user, string accountIdentifier, int numberOfSamples)
        {
            try
            {
                string operationIdentifier;
                // The requested range is 1 to int.MaxValue, so any value in it is positive and the
                // uint cast keeps it unchanged.
                var mainIdentifier = (uint)_securityTokenHandler.GenerateRandomInteger(1, int.MaxValue);
                // Convert.ToInt32 throws FormatException for a non-numeric account and returns 0
                // for null. The channel and the out operation identifier are both passed to the
                // command call that follows.
                var preferedSendingChannel = _facadeCommandsExecutor.GetPanelPreferedSendingMethod(Convert.ToInt32(accountIdentifier), out operationIdentifier);
                var status = _facadeCommandsExecutor.GsmReceptionTestStart(Convert.ToInt32(accountIdentifier), mainIdentifier, numberOfSamples, operationIdentifier, preferedSendingChannel);
                // Only Success returns. Any other code becomes a BaseServerException whose message
                // is the response description, a newline and the method name, with Response copied
                // so callers can branch on the code.
                if (status.Response == ResponseCode.Success)
                {
                    return mainIdentifier.ToString();
                }
                throw new BaseServerException(string.Format("{0}{1}{2}", status.ResponseDescription, Environment.NewLine, "GsmReceptionTestStart failed!")) { Response = status.Response };
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Starts installation test mode. The voice flag and the three minute values go to the
        /// panel exactly as given; this method does no range checks.
        /// </summary>
        public void InstallationTestModeStart(IAdlSessionUser user, string accountIdentifier, bool technicalVoiceAnnouncementsEnabled, int testModeTimeLimitMinutes, int technicalInformationEventsIntervalMinutes, int activityFilesIntervalMinutes)
        {
            try
            {
                string operationIdentifier;
                var preferedSendingChannel = _facadeCommandsExecutor.GetPanelPreferedSendingMethod(Convert.ToInt32(accountIdentifier), out operationIdentifier);
                var status = _facadeCommandsExecutor.InstallationTestModeStart(Convert.ToInt32(accountIdentifier), technicalVoiceAnnouncementsEnabled, testModeTimeLimitMinutes, technicalInformationEventsIntervalMinutes, activityFilesIntervalMinutes, operationIdentifier, preferedSendingChannel);
                if (status.Response != ResponseCode.Success)
                {
                    throw new BaseServerException(string.Format("{0}{1}{2}", status.ResponseDescription, Environment.NewLine, "InstallationTestModeStart failed!")) { Response = status.Response };
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Ends installation test mode. When testSuccess is true, it first records the Success
        /// install state for the panel.
        /// </summary>
        public void InstallationTestModeEnd(IAdlSessionUser user, string accountIdentifier, bool testSuccess)
        {
            try
            {
                var panelId = _panelsDataManagerAdl.GetPanelIdByAccountIdentifier(accountIdentifier);
                // Value throws InvalidOperationException when no panel matches the account. In
                // that case nothing is updated and no command is sent.
                var newPanelId = panelId.Value;
                if (testSuccess)
                {
                    // The Success state is saved before the end command is sent, so it stays saved
                    // even if the command fails and this method throws. A false testSuccess leaves
                    // the stored state as it was.
                    _panelsDataManagerAdl.UpdatePanelInstallState(newPanelId, AdlExpressInstallStatusEnum.Success);
                }
                string operationIdentifier;
                var preferedSendingChannel = _facadeCommandsExecutor.GetPanelPreferedSendingMethod(Convert.ToInt32(accountIdentifier), out operationIdentifier);
                var status = _facadeCommandsExecutor.InstallationTestModeEnd(Convert.ToInt32(accountIdentifier), operationIdentifier, preferedSendingChannel);
                if (status.Response != ResponseCode.Success)
                {
                    throw new BaseServerException(string.Format("{0}{1}{2}", status.ResponseDescription, Environment.NewLine, "InstallationTestModeEnd failed!")) { Response = status.Response };
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends a lock control command for one device. The deviceId and commandState are passed to
        /// the executor unchanged.
        /// </summary>
        public void ControlLockStatus(IAdlSessionUser user, string accountIdentifier, int panelId, int deviceId, int commandState)
        {
            try
            {
                string operationIdentifier;
                var preferedSendingChannel = _facadeCommandsExecutor.GetPanelPreferedSendingMethod(Convert.ToInt32(accountIdentifier), out operationIdentifier);
                var status = _facadeCommandsExecutor.ControlLockDeviceStatusCommand(Convert.ToInt32(accountIdentifier), operationIdentifier, preferedSendingChannel, deviceId, commandState);
                if (status.Response != ResponseCode.Success)
                {
                    throw new BaseServerException(string.Format("{0}{1}{2}", status.ResponseDescription, Environment.NewLine, "ControlLockStatus failed!")) { Response = status.Response };
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike the void command methods, this returns the full status with command details, but
        /// only when the response is Success.
        /// </summary>
        public StatusResultWithCommandDetails SendCommandText(string accountIdentifier, int panelId, string commandCode, string commandText)
        {
            try
            {
                string operationIdentifier;
                var preferedSendingChannel = _facadeCommandsExecutor.GetPanelPreferedSendingMethod(Convert.ToInt32(accountIdentifier), out operationIdentifier);
                var status = _facadeCommandsExecutor.SendCommandText(Convert.ToInt32(accountIdentifier), operationIdentifier, preferedSendingChannel, commandCode, commandText);
                if (status.Response != ResponseCode.Success)
                {
                    throw new BaseServerException(string.Format("{0}{1}{2}", status.ResponseDescription, Environment.NewLine, "SendCommandText failed!")) { Response = status.Response };
                }

                return status;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void RemoveEndPointByPanelCommunicationModule(string account, PanelCommunicationModuleTypes communicationModuleTypeToRemove)
        {
            try
            {
                _panelsDataManagerAdl.RemoveEndPointByPanelCommunicationModule(account, communicationModuleTypeToRemove);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void UpdateEndPointsByPanelCommunicationModule(string account, IPanelConfigurationCommunicationModule communicationModuleConfiguration)
        {
            try
            {
                _panelsDataManagerAdl.UpdateEndPointsByPanelCommunicationModule(account, communicationModuleConfiguration);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Follows the same flow as GsmReceptionTestStart, for a single sensor device.
        /// timeoutSeconds is 180 when the caller omits it.
        /// </summary>
        public string ActivitySensorTestStart(IAdlSessionUser user, string accountIdentifier, int deviceId, int timeoutSeconds = 180)
        {
            try
            {
                string operationIdentifier;
                var mainIdentifier = (uint)_securityTokenHandler.GenerateRandomInteger(1, int.MaxValue);
                var preferedSendingChannel = _facadeCommandsExecutor.GetPanelPreferedSendingMethod(Convert.ToInt32(accountIdentifier), out operationIdentifier);
                var status = _facadeCommandsExecutor.ActivitySensorTestStart(Convert.ToInt32(accountIdentifier), mainIdentifier, deviceId, timeoutSeconds, operationIdentifier,
                    preferedSendingChannel);
                if (status.Response == ResponseCode.Success)
                {
                    return mainIdentifier.ToString();
                }
                throw new BaseServerException(string.Format("{0}{1}{2}", status.ResponseDescription, Environment.NewLine, "ActivitySensorTestStart failed!")) { Response = status.Response };
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Manual calls, the default, send straight away. Calls with isManual false first ask the
        /// panel data manager whether the change interval allows another command. If it does not,
        /// they return NotTheTimeForSendingCommand without sending anything.
        /// </summary>
        public ResponseCode TimeZoneCommandSet(PanelTimeZoneData timeZone, string panelAccount, int panelTimeZoneChangeInterval, int panelId, bool isManual = true)
        {
            try
            {
                if (!isManual)
                {
                    if (!_panelsDataManagerAdl.CanSendTzCommandToPanel(panelId, panelTimeZoneChangeInterval))
                    {
                        return ResponseCode.NotTheTimeForSendingCommand;
                    }
                }

                string operationIdentifier;
                var preferedSendingChannel = _facadeCommandsExecutor.GetPanelPreferedSendingMethod(Convert.ToInt32(panelAccount), out operationIdentifier);
                var status = _facadeCommandsExecutor.PanelTimeZoneSet(timeZone, panelAccount, panelTimeZoneChangeInterval, operationIdentifier, preferedSendingChannel);
                var responseCode = status.Response;
                // AlreadyRunning is accepted alongside Success and returned as a value, so only
                // other codes throw.
                if (responseCode == ResponseCode.Success || responseCode == ResponseCode.AlreadyRunning)
                {
                    return status.Response;
                }
                throw new BaseServerException(string.Format("{0}{1}{2}", status.ResponseDescription, Environment.NewLine, "TimeZoneCommandSet failed!")) { Response = status.Response };
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The channel lookup converts the account to a number, while the command itself receives
        /// the account string.
        /// </summary>
        public ResponseCode SendDataSynchronisationCommand(string panelAccount)
        {
            try
            {
                string operationIdentifier;
                var preferedSendingChannel = _facadeCommandsExecutor.GetPanelPreferedSendingMethod(Convert.ToInt32(panelAccount), out operationIdentifier);
                var status = _facadeCommandsExecutor.DataSynchronisationCommand(panelAccount, operationIdentifier, preferedSendingChannel);
                // Since every other code throws, this method can only ever return Success.
                if (status.Response == ResponseCode.Success)
                {
                    return status.Response;
                }
                throw new BaseServerException(string.Format("{0}{1}{2}", status.ResponseDescription, Environment.NewLine, "SendDataSynchronisationCommand failed!")) { Response = status.Response };
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Completes registration of a device found by serial number and hardware type. It
        /// validates the device, pairs it with the mobile application's push identity unless that
        /// identity is already the paired one, and then applies any affiliated phone number change.
        /// </summary>
        public IExtendedDeviceWithRegistrationData GetValidDeviceForRegistration(string serialNumber, AdlHardwareDeviceTypeEnum hardwareDeviceType, PushNotificationBaseDataDto pushNotificationBaseData, MobilePhoneNumberDto mobilePhoneNumber)
        {
            try
            {
                IDeviceMobilePairing oldMobilePairingDevice = null;

                IExtendedDeviceWithRegistrationData result = _devicesDataManagerAdl.GetDeviceWithRegistrationData(serialNumber, hardwareDeviceType);

                // Throws for a missing device, a panel without permission or an expired window.
                // This happens before the user's phone numbers are read or anything is saved.
                ValidateDeviceAndRegistration(result);

                //---------------Affiliate
                var oldMobilePhoneNumbers = _devicesDataManagerAdl.GetMobilePhoneNumbersInLocalFormat(result.User.UserId);
                //---------------End Affiliate

                if (result.MobilePairing != null)
                {
                    // Registering again from the device that is already paired skips saving push
                    // data and notifying extensions. Only the affiliated step runs, with
                    // ExternalResult preset to Success, which UpdateAffiliated may overwrite.
                    if (result.MobilePairing.DeviceIdentifier == pushNotificationBaseData.DeviceIdentifier)
                    {
                        result.ExternalResult = ExternalPartyResult.Success;
                        return UpdateAffiliated(mobilePhoneNumber, result, oldMobilePhoneNumbers);
                    }
                    // A different device was paired before, and it is passed to
                    // SaveMobileApplicationData as the old pairing. The value stays null when
                    // there was no pairing at all.
                    oldMobilePairingDevice = result.MobilePairing;
                }

                var applicationPushData = _devicesDataManagerAdl.GetMobileApplicationPushData(pushNotificationBaseData.ApplicationType, pushNotificationBaseData.DeviceIdentifier);

                // With no stored push data for this application type and device identifier, a new
                // record is built. Its created and updated times are both set from the database
                // server clock.
                if (applicationPushData == null)
                {
                    applicationPushData = IocManager.Instance.Resolve<IMobileApplicationPushData>();
                    applicationPushData.UserId = result.User.UserId;
                    applicationPushData.ApplicationType = pushNotificationBaseData.ApplicationType;
                    applicationPushData.DeviceIdentifier = pushNotificationBaseData.DeviceIdentifier;
                    applicationPushData.DeviceLabel = result.Device.Label;
                    applicationPushData.CreatedUtc = result.CurrentDbServerUtcTime;
                    applicationPushData.UpdatedUtc = result.CurrentDbServerUtcTime;
                    applicationPushData.PanelId = result.PanelId;
                }
                else //Update MobileApplicationData for Affiliation
                {
                    // Existing push data keeps its application type, device identifier and
                    // creation time. It is reassigned to this user, device label and panel, and
                    // its update time is refreshed.
                    applicationPushData.UserId = result.User.UserId;
                    applicationPushData.DeviceLabel = result.Device.Label;
                    applicationPushData.PanelId = result.PanelId;
                    applicationPushData.UpdatedUtc = result.CurrentDbServerUtcTime;
                }

                // Push data is saved before extensions are notified, and each
                // IDevicePairedNotifyExt receives the panel id and device label. An exception from
                // any extension skips the later ones and the affiliated step.
                _devicesDataManagerAdl.SaveMobileApplicationData(applicationPushData, result.Device.Id, oldMobilePairingDevice, mobilePhoneNumber);
                foreach (var ext in IocManager.Instance.ResolveAll<IDevicePairedNotifyExt>()) ext.Notify(result.PanelId, result.Device.Label);

                return UpdateAffiliated(mobilePhoneNumber, result, oldMobilePhoneNumbers);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Runs the affiliated phone number step and returns the same object it was given, possibly
        /// with ExternalResult changed. A null number returns the object untouched.
        /// </summary>
        private IExtendedDeviceWithRegistrationData UpdateAffiliated(MobilePhoneNumberDto mobilePhoneNumber, IExtendedDeviceWithRegistrationData extendedDeviceWithRegistrationData, List<string> oldPhoneNumbers)
        {
            if (mobilePhoneNumber == null)
            {
                return extendedDeviceWithRegistrationData;
            }
            // A null list is treated as no previous numbers, so the unchanged check below does not
            // match and processing continues.
            if (oldPhoneNumbers == null)
            {
                oldPhoneNumbers = new List<string>();
            }
            // If nothing is changed yet
            if (oldPhoneNumbers.Count == 1 && oldPhoneNumbers.First() == mobilePhoneNumber.E164FormatNumber)
            {
                // Reached only when exactly one old number is stored and it equals the new
                // number's E164 form. With two old numbers, one of them matching, processing
                // continues.
                return extendedDeviceWithRegistrationData;
            }

            //check if affiliated - check if package is affiliated
            if (ServicePackageIsAffiliated(extendedDeviceWithRegistrationData.Account))
            {
                // Validation and the affiliated call run inside a catch that turns any exception
                // into Failed, so registration itself does not throw because of the affiliated
                // step.
                try
                {
                    // An invalid number returns with Invalid and raises no event.
                    if (!PhoneValidation.IsValidNumber(mobilePhoneNumber))
                    {
                        extendedDeviceWithRegistrationData.ExternalResult = ExternalPartyResult.Invalid;
                        return extendedDeviceWithRegistrationData;
                    }

                    //update Affiliated data with the new mobile phone number
                    extendedDeviceWithRegistrationData.ExternalResult = UpdatAffiliatedeMobilePhoneNumber(extendedDeviceWithRegistrationData.User.UserId, mobilePhoneNumber, oldPhoneNumbers);
                }
                catch (Exception)
                {
                    extendedDeviceWithRegistrationData.ExternalResult = ExternalPartyResult.Failed;
                }

                // Failed, whether returned by the handler or set by the catch, raises the
                // provisioning-fail event. Exceptions from raising that event propagate, since
                // this call sits outside the try.
                if (extendedDeviceWithRegistrationData.ExternalResult == ExternalPartyResult.Failed)
                {
                    CreateMobilePhoneNumberParametersForEvent(mobilePhoneNumber, extendedDeviceWithRegistrationData.Account);
                    return extendedDeviceWithRegistrationData;
                }
            }
            return extendedDeviceWithRegistrationData;
        }

        /// <summary>
        /// True only when the account has a package, that package has DefaultSettings, and its
        /// Affiliated value is a non-empty string. The content of that string is not inspected.
        /// </summary>
        public bool ServicePackageIsAffiliated(string account)
        {
            try
            {
                var packageData = _servicePackageDataAccess.GetPackageForAccount(account);
                if (packageData != null && packageData.DefaultSettings != null && !String.IsNullOrEmpty(packageData.DefaultSettings.Affiliated))
                {
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the request from the previous numbers, the new number and the account, and maps
        /// the handler's boolean to Success or Failed.
        /// </summary>
        private ExternalPartyResult UpdatAffiliatedeMobilePhoneNumber(int userId, MobilePhoneNumberDto mobilePhoneNumber, List<string> oldMobilePhoneNumbers)
        {
            try
            {
                var parameters = new AffiliatedMobilePhoneNumberHandlerRequestParameters();
                parameters.OldMobilePhoneNumbersInLocalFormat = oldMobilePhoneNumbers;
                parameters.MobilePhoneNumber = mobilePhoneNumber;
                // The account comes from a fresh lookup by user id, not from an account the caller
                // already holds.
                parameters.Account = _panelsDataManagerAdl.GetAccountNumberByResident(userId);
                if (_affiliatedHandler.UpdateMobilePhoneNumber(parameters))
                {
                    return ExternalPartyResult.Success;
                }

                return ExternalPartyResult.Failed;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The checks run in a fixed order: existence, then permission, then time window. The first
        /// check that fails throws and skips the rest.
        /// </summary>
        private void ValidateDeviceAndRegistration(IExtendedDeviceWithRegistrationData deviceWithRegistrationData)
        {
            try
            {
                // A PanelId of 0 or less counts as not found, the same as a null result or a null
                // Device.
                if (deviceWithRegistrationData == null ||
                    deviceWithRegistrationData.Device == null ||
                    deviceWithRegistrationData.PanelId <= 0)
                {
                    throw new DeviceRegistrationException("Device Not Found") { Response = ResponseCode.ErrorDeviceNotFound };
                }

                ValidateHasPermissions(deviceWithRegistrationData);
                ValidateTimeWindow(deviceWithRegistrationData);

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Throws a BaseServerException with NewActionInvalidByServicePackage when
        /// IsPanelSupportEpa returns false for the panel.
        /// </summary>
        public void ValidateHasPermissions(IDeviceWithRegistrationData deviceWithRegistrationData)
        {
            try
            {
                if (!_devicesDataManagerAdl.IsPanelSupportEpa(deviceWithRegistrationData.PanelId))
                {
                    throw new BaseServerException("Action Invalid By Service Package") { Response = ResponseCode.NewActionInvalidByServicePackage };
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Rejects a registration whose process started too long ago. It compares against the
        /// database server's current UTC time carried in the registration data, not the local
        /// clock.
        /// </summary>
        private void ValidateTimeWindow(IExtendedDeviceWithRegistrationData deviceWithRegistrationData)
        {
            try
            {
                //get System Parameter
                SystemParameterKey systemParameterRegistrationWindowTime = new SystemParameterKey(RegistrationWindowTimeKey,
                    "RegisterDeviceParameters", SystemParameterKey.CallerNameDefault);
                int timeWindow;

                if (!_systemParametersDataManager.Load(systemParameterRegistrationWindowTime, out timeWindow))
                {
                    // If the parameter cannot be loaded, it falls back to 120 seconds and logs a
                    // warning, so registration still goes ahead.
                    timeWindow = 120;
                    _logger.Warn("CheckTimeWindow", string.Format("Key: {0} not found in system parameters", RegistrationWindowTimeKey));
                }

                DateTime registrationProcessStartUtc = deviceWithRegistrationData.Device.RegistrationProcessStartUtc;
                // The window counts as expired only when start plus window is strictly earlier
                // than the database time. With 120 seconds and a start of 10:00:00, a database
                // time of 10:02:00 passes and 10:02:01 throws.
                if (registrationProcessStartUtc.AddSeconds(timeWindow) < deviceWithRegistrationData.CurrentDbServerUtcTime)
                {
                    // AdditionalDetails carries the window, the start time and the database time,
                    // so a rejection can be traced afterwards.
                    throw new DeviceRegistrationException("Registration window time expired")
                    {
                        Response = ResponseCode.RegistrationTimeWindowExpired,
                        AdditionalDetails =
                            string.Format("Time window: {0}. RegistrationProcessStartUtc: {1}. CurrentDbServerUtcTime:{2}",
                                timeWindow, deviceWithRegistrationData.Device.RegistrationProcessStartUtc,
                                deviceWithRegistrationData.CurrentDbServerUtcTime)
                    };
                }

            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
