/*
 * Supports a reset-password flow: it issues temporary tokens, decides whether a token is still
 * inside its expiry window, and emails the user a localized message with a reset link. Expiry is
 * measured against database UTC time, using a minutes value read from system parameters. Mail
 * body, subject and sender come from localized resources chosen by the user's vendor and language.
 * The link template comes from the vendor's settings, and the vendor's display name is filled into
 * the body.
 */
using System.Net.Mail;
using WeR.Infrastructure.Configuration.Email;
using WeR.Infrastructure.Entites.Resources;
using WeR.Infrastructure.Enums.Resources;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Helpers;
using WeR.Infrastructure.Interfaces.Resources;
using WeR.Infrastructure.Interfaces.TempToken;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.Interfaces.Vendors;
using WeR.Infrastructure.ServicePackages;
using WeR.Infrastructure.SystemParameters;

namespace BL.Users;

public class UserResetPasswordHandler : IUserResetPasswordHandler
{
    private const string ResetPasswordMailBodyKey = "MailBody";
    private const string ResetPasswordMailSubjectKey = "MailSubject";
    private const string ResetPasswordMailSenderKey = "MailSender";

    private readonly IDateTimeProviderDataAccess _dateTimeProviderDataAccess;

    private readonly ISystemParametersManager _systemParametersManager;
    private readonly IEmailSender _emailSender;
    private readonly IResourceLocalizedDataAccess _resourceLocalizedDataAccess;
    private readonly IVendorsDal _vendorsDal;
    private readonly ITempTokenHandler _tempTokenHandler;

    public UserResetPasswordHandler(IDateTimeProviderDataAccess dateTimeProviderDataAccess, ISystemParametersManager systemParametersManager, IEmailSender emailSender, IResourceLocalizedDataAccess resourceLocalizedDataAccess, IVendorsDal vendorsDal, ITempTokenHandler tempTokenHandler)
    {
        _dateTimeProviderDataAccess = dateTimeProviderDataAccess;
        _systemParametersManager = systemParametersManager;
        _emailSender = emailSender;
        // The sender is configured once here, before any call to SendResetPasswordNotification
        // uses it.
        _emailSender.Init(new EmailServiceConfigurationLoadingParametersAlertTemplate());
        _resourceLocalizedDataAccess = resourceLocalizedDataAccess;
        _vendorsDal = vendorsDal;
        _tempTokenHandler = tempTokenHandler;
    }

    public IUserResetPasswordToken CreateTempToken()
    {
        return _tempTokenHandler.CreateTempToken<IUserResetPasswordToken>(tokenCreationParameters: null);
    }

    public bool Validate(IUserResetPasswordTokenWithUser userToken)
    {
        if(userToken is null)
        {
            return false;
        }

        var currentTime = _dateTimeProviderDataAccess.GetDbUtcTime();
        var tokenExpirationMinutes = GetTempTokenExpirationMinutes();
        // The boundary counts as expired. For example, a token issued at 10:00 with the default
        // 1440 minutes is still valid at 09:59 the next day but invalid from exactly 10:00.
        if(userToken.IssueTime.AddMinutes(tokenExpirationMinutes) <= currentTime)
        {
            return false;
        }
        return true;
    }

    public void SendResetPasswordNotification(IBaseAdlUser user, IUserResetPasswordToken resetPasswordToken)
    {
        var languageId = user.LanguageId;
        var vendorId = user.VendorId;
        var vendorName = GetVendorName(user);

        var resources = _resourceLocalizedDataAccess.GetLocalizedResourcesForEntityType(ResourceLocalizedEntityTypesEnum.ResetPasswordMail);

        var mailBody = resources.GetResource(ResetPasswordMailBodyKey, vendorId: vendorId, languageId: languageId).Value;
        var mailSubject = resources.GetResource(ResetPasswordMailSubjectKey, vendorId: vendorId, languageId: languageId).Value;
        var mailSender = resources.GetResource(ResetPasswordMailSenderKey, vendorId: vendorId, languageId: languageId).Value;

        // The vendor link is itself a format string whose {0} receives the token. The mail body
        // then takes {0} first name, {1} the finished link and {2} the vendor name. A template
        // with bad placeholders makes string.Format throw FormatException.
        var resetPasswordLink = string.Format(GetResetPasswordLink(user), resetPasswordToken.Token);
        var formattedMailBody = string.Format(mailBody, user.FirstName, resetPasswordLink, vendorName);

        // Only the user's own address is a recipient.
        var recipients = EmailRecipientsDto.GetNewInstance(new[] { user.Email });

        _emailSender.Send(mailSubject, formattedMailBody, recipients, mailSender);
    }

    private string GetVendorName(IBaseAdlUser user)
    {
        var vendor = _vendorsDal.GetVendor(user.VendorId, true);
        var vendorName = vendor.VendorNames.GetByLanguageOrDefault(user.LanguageId);
        // Falls back to the vendor's base name when there is no usable localized name for the
        // user's language. The result is trimmed in either case.
        if(string.IsNullOrWhiteSpace(vendorName))
        {
            vendorName = vendor.VendorName;
        }
        return vendorName.Trim();
    }

    private string GetResetPasswordLink(IBaseAdlUser user)
    {
        return _vendorsDal.GetVendorSettings(user.VendorId).ResetPasswordFullLink;
    }

    private int GetTempTokenExpirationMinutes()
    {
        const int defaultMinutes = 24 * 60;
        // The default of 24 * 60 = 1440 minutes, one day, is supplied for when this parameter
        // gives no configured value.
        _systemParametersManager.Get(new SystemParameterKey("ExpirationMinutes", "ResetPasswordToken"), out int tokenExpirationMinutes, defaultMinutes);
        return tokenExpirationMinutes;
    }
}
