// Types of BL.Settings.Adl.Rules.Validators that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Credentials;
using WeR.Infrastructure.Interfaces.KafkaEvents;
using WeR.Infrastructure.Interfaces.PanelInformation.Ext;
using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;
using WeR.Infrastructure.Interfaces.TempToken;

namespace BL.Settings.Adl.Rules.Validators
{
    /// <summary>
    /// Shares ICredentialsValidator with CredentialsValidator below, so a lookup by the interface
    /// alone cannot tell the two apart.
    /// </summary>
    public class ADLCredentialsValidator : ICredentialsValidator
    {
    }

    /// <summary>
    /// One of three validators that share IAdlRuleValidatorBase, with the duration and
    /// max-detections ones, so the interface alone does not pick one out.
    /// </summary>
    public class AdlRuleDelayValidator : IAdlRuleValidatorBase
    {
    }

    public class AdlRuleDurationValidator : IAdlRuleValidatorBase
    {
    }

    public class AdlRuleMaxDetectionsValidator : IAdlRuleValidatorBase
    {
    }

    /// <summary>
    /// Declares no members; like the rest here, it adds nothing to its interface.
    /// </summary>
    public class AuthorizeActionExtValidator : IAuthorizeActionExtValidator
    {
    }

    public class CredentialsValidator : ICredentialsValidator
    {
    }

    public class NotificationEventSendValidator : INotificationEventSendValidator
    {
    }

    public class PhoneRegistrationValidator : IPhoneRegistrationValidator
    {
    }

    public class SessionTokenValidator : ISessionTokenValidator
    {
    }
}
