/*
 * A monitoring station handler that reports a newly activated account by email instead of
 * contacting a station. The request-based ActivateMonitoringStation looks up the account name and
 * the paired device's mobile phone number. It fills the vendor's mail template and sends it to the
 * vendor's configured recipient. The constructor initializes the email sender with the alert
 * template configuration before any send. The overload taking only an account identifier does
 * nothing.
 */
using PostSharp.Patterns.Diagnostics;
using System.Net.Mail;
using WeR.Infrastructure.Configuration.Email;
using WeR.Infrastructure.Interfaces.Account;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Vendors;
using WeR.Infrastructure.JsonEntities;
using WeR.Infrastructure.MonitoringStation;

namespace BL.Users.MonitoringStation
{
  [Log]
  public class NotificationMonitoringHandler : IMonitoringStationHandler
  {
    public static string MonitoringStationHandlerNameNotifications = "NotificationsMonitoringStation";
    private readonly IEmailSender _emailSender;
    private readonly IAccountsDataAccess _accountsDataAccess;
    private readonly IDevicesDataManagerAdl _devicesDataManagerAdl;

    public NotificationMonitoringHandler(IEmailSender emailSender, IAccountsDataAccess accountsDataAccess, IDevicesDataManagerAdl devicesDataManagerAdl)
    {
      _emailSender = emailSender;
      _emailSender.Init(new EmailServiceConfigurationLoadingParametersAlertTemplate());
      _accountsDataAccess = accountsDataAccess;
      _devicesDataManagerAdl = devicesDataManagerAdl;
    }

    public void ActivateMonitoringStation(string accountIdentifier)
    {
    }

    public ResponseCode ActivateMonitoringStation(ActivateMonitoringStationData request)
    {
      SendNotificationByEmail(request.newAccountNumber, request.savedDevice, request.vendorSettings);
      // Success is returned whenever sending does not throw; the send outcome is not inspected.
      return ResponseCode.Success;
    }

    private void SendNotificationByEmail(string newAccountNumber, IDeviceAdl savedDevice, IVendorSettings vendorSettings)
    {
      var accountName = _accountsDataAccess.GetAccountNameByAccountNumber(newAccountNumber);
      var devicePhoneNumber = _devicesDataManagerAdl.GetMobileApplicationPhoneNumberForPairedDevice(savedDevice.Id);
      // Template placeholders: {0} is the account number, {1} the account name and {2} the phone
      // number, so "Account {0} ({1}) paired {2}" gives "Account 1001 (Home) paired 555-0100".
      var bodyText = string.Format(vendorSettings.NotificationMonitoringSettings.NotificationMonitoringMailBodyTemplate, newAccountNumber, accountName, devicePhoneNumber);
      var mailSubject = vendorSettings.NotificationMonitoringSettings.NotificationMonitoringMailSubject;
      var mailSender = vendorSettings.NotificationMonitoringSettings.NotificationMonitoringMailSender;
      // There is exactly one recipient, the vendor's NotificationMonitoringSendMailTo address.
      var mailRecipient = EmailRecipientsDto.GetNewInstance(new[] { vendorSettings.NotificationMonitoringSettings.NotificationMonitoringSendMailTo });
      _emailSender.Send(mailSubject, bodyText, mailRecipient, mailSender, null);
    }
  }
}
