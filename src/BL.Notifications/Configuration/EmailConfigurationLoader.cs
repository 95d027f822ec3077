/*
 * Builds an SMTP email settings object from named system parameters. LoadBy picks a parameter key
 * from the loading type of its argument. The alert template uses a fixed identifier, and the email
 * transmitter uses the caller's subscriber id. Both keys go through GetConfiguration, which loads
 * the matching parameter set from the injected manager and copies seven named entries into a new
 * DTO.
 */
namespace BL.Notifications.Configuration
{
    using System;
    using System.Linq;

    using PostSharp.Patterns.Diagnostics;

    using WeR.Infrastructure.Configuration.Email;
    using WeR.Infrastructure.SystemParameters;

    [Log]
    public class EmailConfigurationLoader : IEmailConfigurationLoader
    {
        private readonly ISystemParametersManager _systemParametersManager;

        public EmailConfigurationLoader(ISystemParametersManager systemParametersManager)
        {
            _systemParametersManager = systemParametersManager;
        }

        public EmailServiceConfigurationDto LoadBy<TLoadingParameters>(TLoadingParameters configurationLoadingType)
            where TLoadingParameters : EmailServiceConfigurationLoadingParametersBase
        {
            // Enum values without a case, including any added later, fall to the default branch
            // and throw ArgumentOutOfRangeException.
            switch (configurationLoadingType.LoadingType)
            {
                case EmailServiceConfigurationLoadingTypeEnum.AlertTemplate:
                    return GetConfigurationForAlertTemplate();
                case EmailServiceConfigurationLoadingTypeEnum.EmailTransmitter:
                    // The as-cast gives null when the runtime argument is not the transmitter
                    // subclass, so this path returns null instead of throwing.
                    return GetConfigurationForEmailTransmitter(configurationLoadingType as EmailServiceConfigurationLoadingParametersEmailTransmitter);
                default:
                    throw new ArgumentOutOfRangeException(nameof(configurationLoadingType), configurationLoadingType.ToString(), null);
            }
        }

        EmailServiceConfigurationDto GetConfigurationForEmailTransmitter(EmailServiceConfigurationLoadingParametersEmailTransmitter emailServiceConfigurationLoadingParametersEmailTransmitter)
        {
            if (emailServiceConfigurationLoadingParametersEmailTransmitter == null)
            {
                return null;
            }

            var subscriberId = emailServiceConfigurationLoadingParametersEmailTransmitter.SubscriberId;
            // Using the subscriber id as the caller identifier lets each subscriber keep its own
            // settings under the same caller name.
            var systemParameterKey = new SystemParameterKey
            {
                CallerIdentifier = subscriberId,
                CallerName = "EmailTransmitterConfiguration"
            };

            return GetConfiguration(systemParameterKey);
        }

        EmailServiceConfigurationDto GetConfigurationForAlertTemplate()
        {
            // With a fixed "Default" identifier, every alert-template load reads the same
            // parameter set.
            var systemParameterKey = new SystemParameterKey()
            {
                CallerIdentifier = "Default",
                CallerName = "AlertMailTemplate"
            };
            return GetConfiguration(systemParameterKey);
        }

        EmailServiceConfigurationDto GetConfiguration(SystemParameterKey systemParameterKey)
        {
            var systemParameterData = new SystemParameterData { SystemParameterKey = systemParameterKey };

            // ToList fills the list once, so the seven First lookups below scan it in memory
            // instead of enumerating the manager's result again.
            var parameters = _systemParametersManager.LoadDefenition(systemParameterData).ToList();
            var configuration = GetConfigurationNewInstance();
            // Each First throws InvalidOperationException if its key is absent. bool.Parse takes
            // "true" or "false" in any case and throws FormatException on anything else, such as
            // "1".
            configuration.EmailWithSsl =
                bool.Parse(parameters.First(o => o.SystemParameterKey.ParameterKey == "EnableSsl").Value);
            configuration.SmtpPortNumber =
                int.Parse(parameters.First(o => o.SystemParameterKey.ParameterKey == "SmtpPort").Value);
            configuration.SmtpUserName = parameters.First(o => o.SystemParameterKey.ParameterKey == "User").Value;
            configuration.SmtpPassword = parameters.First(o => o.SystemParameterKey.ParameterKey == "Passwd").Value;
            configuration.SmtpHostName =
                parameters.First(o => o.SystemParameterKey.ParameterKey == "SmtpServer").Value;
            configuration.SenderEmailAddress =
                parameters.First(o => o.SystemParameterKey.ParameterKey == "MailSenderAddress").Value;
            var mailFormat = parameters.First(o => o.SystemParameterKey.ParameterKey == "MailFormat").Value;
            // Only "html" in any casing turns on HTML. For example, "HTML" gives true, while
            // "text" or an empty value gives false.
            configuration.IsFormatHtml = mailFormat.Equals("html", StringComparison.InvariantCultureIgnoreCase);

            return configuration;
        }

        EmailServiceConfigurationDto GetConfigurationNewInstance()
        {
            return new EmailServiceConfigurationDto();
        }
    }
}
