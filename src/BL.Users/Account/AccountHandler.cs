/*
 * Registers a new account with its users, devices and panels, or pairs a new phone to an existing
 * resident's account. Both public operations run their checks in a fixed order and throw a
 * BaseServerException carrying a ResponseCode at the first failure, so nothing is written until
 * every check passes. Registration then picks a free account number, fills in user and panel
 * defaults, stores everything, adds the panel and activates a monitoring station. The private
 * helpers change the caller's IAddAccountAndChildren in place, so the stored data includes the
 * values they fill in.
 */
using WeR.Infrastructure.Account;
using WeR.Infrastructure.Adl;
using WeR.Infrastructure.Api;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Entites.Account;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.Extentions;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.JsonEntities;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.ServicePackages;
using WeR.Infrastructure.Settings;
using WeR.Infrastructure.AspectOriented.Logging;
using WeR.Infrastructure.AspectOriented.Security;
using WeR.Infrastructure.Entites.ServicePackges;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using WeR.Infrastructure.Interfaces.Account;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Security;
using WeR.Infrastructure.Interfaces.Settings.Adl;
using WeR.Infrastructure.Interfaces.ServicePackages;
using WeR.Infrastructure.Interfaces.TimeZone;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.Interfaces.Vendors;
using WeR.Infrastructure.MonitoringStation;
using Newtonsoft.Json;

namespace BL.Users.Account
{
    public class AccountHandler : IAccountHandler
    {
        /// <summary>
        /// Logger for this class, used only when a fetched account number is already taken by a
        /// panel.
        /// </summary>
        private readonly Logger _logger = new Logger(typeof(AccountHandler), WeRLogicalUnit.Users);

        private readonly IAccountsDataAccess _accountsDataAccess;
        private readonly IAlertPreferencesDefaultsDal _alertPreferencesDefaultsDal;
        private readonly IPanelsDataManagerAdl _panelsDataManagerAdl;
        private readonly ITimeZoneEventHandler _timeZoneEventHandler;
        private readonly IADLUserDataAccess _adlUserDataAccess;
        private readonly IDevicesDataManagerAdl _devicesDataManagerAdl;
        private readonly ISecurityTokenHandler _tokenGenerator;
        private readonly IVendorServicePackagesHandler _vendorServicePackagesHandler;
        private readonly IVendorsDal _vendorDal;
        private readonly IMonitoringStationHandlerFactory _monitoringStationHandlerFactory;

        /// <summary>
        /// Only stores the injected dependencies. It does no null checks, so a missing dependency
        /// shows up only when a method uses it.
        /// </summary>
        public AccountHandler(IAccountsDataAccess accountsDataAccess,
            IAlertPreferencesDefaultsDal alertPreferencesDefaultsDal,
            IPanelsDataManagerAdl panelsDataManagerAdl,
            ITimeZoneEventHandler timeZoneEventHandler,
            IADLUserDataAccess adlUserDataAccess,
            IDevicesDataManagerAdl devicesDataManagerAdl,
            ISecurityTokenHandler tokenGenerator,
            IVendorServicePackagesHandler vendorServicePackagesHandler,
            IVendorsDal vendorDal,
            IMonitoringStationHandlerFactory monitoringStationHandlerFactory)
        {
            _accountsDataAccess = accountsDataAccess;
            _alertPreferencesDefaultsDal = alertPreferencesDefaultsDal;
            _panelsDataManagerAdl = panelsDataManagerAdl;
            _timeZoneEventHandler = timeZoneEventHandler;
            _adlUserDataAccess = adlUserDataAccess;
            _devicesDataManagerAdl = devicesDataManagerAdl;
            _tokenGenerator = tokenGenerator;
            _vendorServicePackagesHandler = vendorServicePackagesHandler;
            _vendorDal = vendorDal;
            _monitoringStationHandlerFactory = monitoringStationHandlerFactory;
        }

        public ActionForAccountResult RegisterAccount(IAddAccountAndChildren accountData)
        {

            // Only the first panel's time zone is used for the whole account. First() throws if
            // Panels, Users or Devices is empty.
            var panelTimeZoneId = _panelsDataManagerAdl.GetTimeZoneId(accountData.Panels.First().TimeZone);
            var accountTimezoneData = _timeZoneEventHandler.GetPanelTimeZoneServiceByOlsonId(panelTimeZoneId);
            var mainUser = accountData.Users.First();
            var mainDevice = accountData.Devices.First();
            // A null package means validation failed, and that is reported as InvalidPackageCode
            // before any other check runs.
            var servicePackage = GetVendorServicePackage(accountData);
            if (servicePackage == null)
            {
                throw new BaseServerException() { Response = ResponseCode.InvalidPackageCode };
            }
            // A phone blocks registration only if it belongs to a resident user. Users of other
            // types with the same phone do not block it here.
            if (_adlUserDataAccess.GetUserByMobilePhone(mainUser.CellPhone) is IResidentAdlUser)
            {
                throw new BaseServerException() { Response = ResponseCode.MobilePhoneExists };
            }

            if (_devicesDataManagerAdl.IsMobilePhoneRegistered(mainUser.CellPhone))
            {
                throw new BaseServerException() { Response = ResponseCode.MobilePhoneExists };
            }

            if (_devicesDataManagerAdl.CheckDeviceSerialExists(mainDevice.SerialNumber, mainDevice.HardwareDeviceType))
            {
                throw new BaseServerException() { Response = ResponseCode.DeviceIsAlreadyPaired };
            }

            // The serial range is checked against the vendor, using the device type converted to
            // an appliance type and the decimal form of the serial number.
            if (!_accountsDataAccess.CheckDeviceSerialNumberInRange(
                    accountData.AccountDetails.VendorId,
                    mainDevice.HardwareDeviceType.ToApplianceTypes(),
                    mainDevice.DecimalSerialNumber))
            {
                throw new BaseServerException() { Response = ResponseCode.DeviceSerialNumberNotInVendorRange };
            }

            if (!_timeZoneEventHandler.CheckTimeZoneForVendor(accountData.AccountDetails.VendorId, accountTimezoneData.Id))
            {
                throw new BaseServerException() { Response = ResponseCode.InvalidTimeZone };
            }

            // The account number is reserved only after all checks pass, so a rejected request
            // does not use up a number.
            var newAccountNumber = GetNewAccountNumber(accountData);

            // Written into the request itself because RegisterAccountAndChildren persists these
            // fields from accountData.
            accountData.AccountDetails.AccountNumber = newAccountNumber;
            accountData.AccountDetails.ServicePackageId = servicePackage.Id;

            // This must run before the save so that the users' time zone, alert preferences and
            // generated fields are stored with them.
            UpdateUserDetails(accountData, newAccountNumber, accountTimezoneData, servicePackage.DefaultSettings.DefaultEmergencyCallSettings);
            FillPanelMissingValues(accountData.Panels);
            var savedDevice = _accountsDataAccess.RegisterAccountAndChildren(accountData);

            // The panel is added with only the new account number and an undefined service package
            // value. Both optional arguments are null.
            _panelsDataManagerAdl.AddPanelToEverguard(newAccountNumber, null, null, LORRITOR.Zeus.Core.Model.Enums.PanelServicePackages.UndefinedIsNotAllowed);

            var actionForAccountResult = new ActionForAccountResult() { DeviceAdl = savedDevice, AccountNumber = newAccountNumber, ResponseCode = ResponseCode.Success };

            // This runs after the account is stored and looks up the vendor settings by the new
            // account number.
            var vendorSettings = _vendorDal.GetVendorSettingsByAccountNumber(newAccountNumber);
            // The factory chooses the monitoring station handler from the package's default
            // settings.
            var monitoringStation = _monitoringStationHandlerFactory.Get(servicePackage.DefaultSettings);
           var responesCode=  monitoringStation.ActivateMonitoringStation(new ActivateMonitoringStationData()
            {
                newAccountNumber = newAccountNumber,
                savedDevice = savedDevice,
                vendorSettings = vendorSettings
            });

              // This replaces the Success code set above, so the caller receives whatever
              // activation returned, even though the account is already stored.
              actionForAccountResult.ResponseCode = responesCode;

            return actionForAccountResult;
        }
        /// <summary>
        /// Loops until the vendor's next available number is not already used as a panel's account
        /// identifier. Each number that is taken is logged with the request details and marked in
        /// use before the loop fetches again. A blank number means the vendor has none left, and
        /// that is raised as PanelLicenseError.
        /// </summary>
        private string GetNewAccountNumber(IAddAccountAndChildren accountData)
        {
            string number;
            bool isUnique;
            do
            {
                number = _accountsDataAccess.GetVendorAvailableAccountNumber(accountData.AccountDetails.VendorId);

                if (string.IsNullOrWhiteSpace(number))
                {
                    throw new BaseServerException() { Response = ResponseCode.PanelLicenseError };
                }

                var panelId = _panelsDataManagerAdl.GetPanelIdByAccountIdentifier(number);
                isUnique = panelId == null;

                if (!isUnique)
                {
                    var paramsToString = JsonConvert.SerializeObject(accountData.AccountDetails);
                    _logger.ErrorWithoutException(nameof(RegisterAccount), null, string.Format("Tried to register a new account, the account fetched from available accounts is in use in cptbl ,account {0}, params:{1}",number, paramsToString));
                    _accountsDataAccess.SetAvailableAccountInUse(accountData.AccountDetails.VendorId,number);
                }



            } while (isUnique == false);

            return number;
        }

        /// <summary>
        /// Unlike RegisterAccount, this requires the phone to belong to an existing resident and
        /// updates that resident's account instead of creating one. The returned result does not
        /// set ResponseCode.
        /// </summary>
        public ActionForAccountResult PairNewPhoneToAccount(IAddAccountAndChildren accountData)
        {
            var panelTimeZoneId = _panelsDataManagerAdl.GetTimeZoneId(accountData.Panels.First().TimeZone);
            var accountTimezoneData = _timeZoneEventHandler.GetPanelTimeZoneServiceByOlsonId(panelTimeZoneId);
            var mainUser = accountData.Users.First();
            var mainDevice = accountData.Devices.First();
            var residentUser = _adlUserDataAccess.GetUserByMobilePhone(mainUser.CellPhone);

            // A missing user and a user who is not a resident both produce the same
            // ResidenIdNotFound code.
            if(residentUser == null)
            {
                throw new BaseServerException() { Response = ResponseCode.ResidenIdNotFound };
            }

            if (!(residentUser is IResidentAdlUser))
            {
                throw new BaseServerException() { Response = ResponseCode.ResidenIdNotFound };
            }

            // The duplicate serial check is limited to this resident's user id, unlike the check
            // in RegisterAccount.
            if (_devicesDataManagerAdl.CheckDeviceSerialExists(mainDevice.SerialNumber, mainDevice.HardwareDeviceType, residentUser.UserId))
            {
                throw new BaseServerException() { Response = ResponseCode.DeviceIsAlreadyPaired };
            }

            if (!_accountsDataAccess.CheckDeviceSerialNumberInRange(
                    accountData.AccountDetails.VendorId,
                    mainDevice.HardwareDeviceType.ToApplianceTypes(),
                    mainDevice.DecimalSerialNumber))
            {
                throw new BaseServerException() { Response = ResponseCode.DeviceSerialNumberNotInVendorRange };
            }

            if (!_timeZoneEventHandler.CheckTimeZoneForVendor(accountData.AccountDetails.VendorId, accountTimezoneData.Id))
            {
                throw new BaseServerException() { Response = ResponseCode.InvalidTimeZone };
            }

            // The account number is taken from the resident, not from the request.
            var accountNumber = _panelsDataManagerAdl.GetAccountNumberByResident(residentUser.UserId);

            // Sets the main user's Id to the existing resident's id, and copies in the time zone
            // resolved from the first panel.
            mainUser.Id = residentUser.UserId;
            mainUser.TimeZoneId = accountTimezoneData.Id;
            mainUser.TimeZoneOffset = accountTimezoneData.TimeZoneOffSet;

            var savedDevice = _accountsDataAccess.UpdateAccountAndPairDevice(accountData);

            return new ActionForAccountResult() { DeviceAdl = savedDevice, AccountNumber = accountNumber };
        }

        /// <summary>
        /// Returns the vendor's package for the requested code only when validation passes, and
        /// null otherwise. The identifier object comes from the IoC container and is filled with
        /// the request's package code and vendor id.
        /// </summary>
        private IVendorServicePackage GetVendorServicePackage(IAddAccountAndChildren accountData)
        {
            IVendorServicePackage result = null;
            var servicePackageIdentifier = IocManager.Instance.Resolve<IVendorServicePackageIdentifier>();
            servicePackageIdentifier.PackageCode = accountData.AccountDetails.ServicePackageCode;
            servicePackageIdentifier.VendorId = accountData.AccountDetails.VendorId;
            // The panel service package and device type are both set to their undefined values for
            // this validation.
            var panelData = new ServicePackagePanelWareTypeDto()
            {
                PanelServicePackage = LORRITOR.Zeus.Core.Model.Enums.PanelServicePackages.UndefinedIsNotAllowed,
                PanelDeviceType = WeR.Infrastructure.Enums.PanelDeviceTypes.UndefinedIsNotAllowed
            };

            if (_vendorServicePackagesHandler.Validate(servicePackageIdentifier, panelData))
            {
                result = _vendorServicePackagesHandler.GetServicePackage(servicePackageIdentifier.VendorId, servicePackageIdentifier.PackageCode);
            }

            return result;
        }

        /// <summary>
        /// Gives any panel with a null or blank DTMF code the fixed default. Codes that are already
        /// set are kept.
        /// </summary>
        private void FillPanelMissingValues(List<IAccountPanel> panels)
        {
            foreach (var panel in panels)
            {
                if (String.IsNullOrWhiteSpace(panel.DtmfCode))
                {
                    panel.DtmfCode = "1111";
                }
            }
        }

        /// <summary>
        /// The default alert preferences are fetched once, for the CareSeeker role and the
        /// requested package code, and shared by every user. They are not fetched per user.
        /// </summary>
        private void UpdateUserDetails(IAddAccountAndChildren accountData, string newAccountNumber, PanelTimeZoneData tzData, IDefaultEmergencyCallSettings defaultEmergencyCallSettings)
        {
            var defaultAlertPreferences = _alertPreferencesDefaultsDal.GetDefaultAlertPreferences(accountData.AccountDetails.VendorId, AdlUserRolesEnum.CareSeeker,null, accountData.AccountDetails.ServicePackageCode);

            foreach (var user in accountData.Users)
            {
                user.DefaultEmergencyCallSettings = defaultEmergencyCallSettings;
                user.TimeZoneId = tzData.Id;
                user.TimeZoneOffset = tzData.TimeZoneOffSet;
                user.AlertPreferences = defaultAlertPreferences.AlertPreferences;
                // For example, account number 12345 gives the resident code AN_12345. This code is
                // set on every user, even if one was already provided.
                user.ResidentCode = $"AN_{newAccountNumber}";

                FillUserMissingValues(user, newAccountNumber);
            }
        }

        /// <summary>
        /// Fills only null or blank fields, so values the caller supplied are kept. With account
        /// number 12345, blank names become FN_12345 and LN_12345.
        /// </summary>
        private void FillUserMissingValues(IAccountUser user, string newAccountNumber)
        {
            if (string.IsNullOrWhiteSpace(user.UserName))
            {
                // GetInt32 excludes its upper bound, so the suffix is an eight-digit number from
                // 11111111 to 99999998. Two users can therefore end up with the same generated
                // name.
                user.UserName = $"Resident_{RandomNumberGenerator.GetInt32(11111111, 99999999)}";
            }
            if (string.IsNullOrWhiteSpace(user.FirstName))
            {
                user.FirstName = $"FN_{newAccountNumber}";
            }
            if (string.IsNullOrWhiteSpace(user.LastName))
            {
                user.LastName = $"LN_{newAccountNumber}";
            }
            if (string.IsNullOrWhiteSpace(user.Password))
            {
                // The generated password is 32 random bytes in Base64, which is 44 characters. It
                // is passed through EncryptPassword before being stored on the user.
                user.Password = _tokenGenerator.EncryptPassword(Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)));
            }
        }
    }
}
