/*
 * Provisions an account with an affiliated monitoring station through an external handler, then
 * records the outcome as the local account status. The request-based entry creates the remote
 * account from the paired device's phone number and the vendor defaults, then activates it. The
 * account-identifier entry first requires an affiliated setting on the service package, then
 * reuses the remote account if it exists or creates it, and then activates it. A failed create or
 * activate sets the vendor's monitoring-station pending status, and a successful activation sets
 * the vendor's default account status. Callers learn of failure through a response code or a
 * BaseServerException.
 */
using System.Linq;
using WeR.Infrastructure.Communication.Affiliated;
using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.Interfaces.Account;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.JsonEntities;
using WeR.Infrastructure.MonitoringStation;
using WeR.Infrastructure.ServicePackages;
using WeR.Infrastructure.Utilities.PhoneNumber;
using WeR.Infrastructure.Interfaces.ExternalParty.Communication.Affiliated;
using WeR.Infrastructure.Interfaces.Vendors;
namespace BL.Users.MonitoringStation
{
    public class AffiliatedMonitoringStationHandler : IMonitoringStationHandler
    {

        private readonly IAccountsDataAccess _accountsDataAccess;
        private readonly IDevicesDataManagerAdl _devicesDataManagerAdl;
        private readonly IAffiliatedHandler _affiliatedHandler;
        private readonly IVendorsDal _vendorDal;
        private readonly IServicePackageDataAccess _servicePackageDataAccess;
        public AffiliatedMonitoringStationHandler(IAccountsDataAccess accountsDataAccess,
            IDevicesDataManagerAdl devicesDataManagerAdl,
            IAffiliatedHandler affiliatedHandler,
            IVendorsDal vendorDal, IServicePackageDataAccess servicePackageDataAccess)
        {
            _accountsDataAccess = accountsDataAccess;
            _devicesDataManagerAdl = devicesDataManagerAdl;
            _affiliatedHandler = affiliatedHandler;
            _vendorDal = vendorDal;
            _servicePackageDataAccess = servicePackageDataAccess;
        }

        /// <summary>
        /// Either failure, whether in create or in activate, leads here to the pending status and
        /// MonitoringStationFailedProvision; only full success returns Success.
        /// </summary>
        public ResponseCode ActivateMonitoringStation(ActivateMonitoringStationData request)
        {
            if (!AffiliatedCreateAndActivateAccount(request.newAccountNumber, request.savedDevice, request.vendorSettings))
            {
                _accountsDataAccess.UpdateAccountStatus(request.newAccountNumber, request.vendorSettings.MonitoringStationPendingStatus);
                return ResponseCode.MonitoringStationFailedProvision;
            }

            return ResponseCode.Success;
        }

        /// <summary>
        /// Activation runs only when AccountCreate returns true. A failed create returns false
        /// without setting any status, so the caller must set it.
        /// </summary>
        private bool AffiliatedCreateAndActivateAccount(string newAccountNumber, IDeviceAdl savedDevice, IVendorSettings vendorSettings)
        {
            var pairedDeviceNumber = 
                _devicesDataManagerAdl.GetMobileApplicationPhoneNumberForPairedDevice(savedDevice.Id);

            var createParameters = CreateAffiliatedAccountCreateRequestParameters(newAccountNumber, pairedDeviceNumber, vendorSettings);

            return _affiliatedHandler.AccountCreate(createParameters)
                ? CallAffiliatedActivateAccountAndSetStatus(newAccountNumber, vendorSettings)
                : false;
        }

        /// <summary>
        /// The number is converted to national format and used for both Phone and DevicePhone.
        /// Address, city, state, zip and template all come from the vendor's affiliated defaults,
        /// and the name comes from the local account record.
        /// </summary>
        private AffiliatedAccountCreateRequestParameters CreateAffiliatedAccountCreateRequestParameters(string accountNumber, string phoneNumber, IVendorSettings vendorSettings)
        {
            var accountName = _accountsDataAccess.GetAccountNameByAccountNumber(accountNumber);
            var createParameters = new AffiliatedAccountCreateRequestParameters
            {
                Account = accountNumber,
                DevicePhone = PhoneValidation.GetPhoneNumberInNationalFormat(phoneNumber)
            };
            createParameters.Phone = createParameters.DevicePhone;
            createParameters.Address = vendorSettings.AffiliatedSettings.AffiliatedDefaultAccountAddress;
            createParameters.City = vendorSettings.AffiliatedSettings.AffiliatedDefaultAccountCity;
            createParameters.AccountTemplate = vendorSettings.AffiliatedSettings.AffiliatedDefaultAccountTemplate;
            createParameters.Name = accountName;
            createParameters.State = vendorSettings.AffiliatedSettings.AffiliatedDefaultAccountState;
            createParameters.Zip = vendorSettings.AffiliatedSettings.AffiliatedDefaultAccountZip;
            return createParameters;
        }

        /// <summary>
        /// Throws MonitoringStationNotSupported before any remote call when the package has no
        /// affiliated setting. Throws MonitoringStationFailedProvision, carrying the account
        /// identifier, when the retry flow returns false.
        /// </summary>
        public void ActivateMonitoringStation(string accountIdentifier)
        {
            if (!ServicePackageIsAffiliated(accountIdentifier))
            {
                throw new BaseServerException()
                {
                    Response = ResponseCode.MonitoringStationNotSupported
                };
            }


            if (!HandleRetryActivateMonitoringStationFlow(accountIdentifier))
            {
                throw new BaseServerException(accountIdentifier)
                {
                    Response = ResponseCode.MonitoringStationFailedProvision
                };
            }
        }

        /// <summary>
        /// Returns false rather than throwing when the package or its default settings are null. An
        /// empty Affiliated value also counts as not affiliated.
        /// </summary>
        public bool ServicePackageIsAffiliated(string account)
        {
            var servicePackage = _servicePackageDataAccess.GetPackageForAccount(account);
            return servicePackage != null && servicePackage.DefaultSettings != null &&
                   !string.IsNullOrEmpty(servicePackage.DefaultSettings.Affiliated);
        }

        /// <summary>
        /// The remote account is checked first so that a retry does not create it a second time. If
        /// creation still fails, the status becomes pending and activation is skipped.
        /// </summary>
        public bool HandleRetryActivateMonitoringStationFlow(string account)
        {
            var vendorSettings = _vendorDal.GetVendorSettingsByAccountNumber(account);

            var isAccountExist = _affiliatedHandler.IsAccountExist(account);

            if (!isAccountExist)
            {
                // FirstOrDefault gives null when the account has no mobile numbers, and that null
                // is passed on to the create parameters.
                var mobilePhone = _devicesDataManagerAdl.GetMobilePhoneNumbersInLocalFormat(account).FirstOrDefault();
                var createParameters = CreateAffiliatedAccountCreateRequestParameters(account, mobilePhone, vendorSettings);
                isAccountExist = _affiliatedHandler.AccountCreate(createParameters);
            }

            if (!isAccountExist)
            {
                _accountsDataAccess.UpdateAccountStatus(account, vendorSettings.MonitoringStationPendingStatus);

                return false;
            }

            return CallAffiliatedActivateAccountAndSetStatus(account, vendorSettings);
        }

        /// <summary>
        /// The activation result is returned unchanged. On success the status becomes the display
        /// name of the vendor's default account status, looked up on each call. On failure it
        /// becomes the vendor's pending status.
        /// </summary>
        private bool CallAffiliatedActivateAccountAndSetStatus(string account, IVendorSettings vendorSettings)
        {
            var result = _affiliatedHandler.ActivateAccount(account);

            string newStatus = null;
            if (result)
                newStatus = _vendorDal.GetVendor(account).AccountStatuses.GetDefault().DisplayName;
            else
            {
                newStatus = vendorSettings.MonitoringStationPendingStatus;
            }

            _accountsDataAccess.UpdateAccountStatus(account, newStatus);

            return result;
        }
    }
}
