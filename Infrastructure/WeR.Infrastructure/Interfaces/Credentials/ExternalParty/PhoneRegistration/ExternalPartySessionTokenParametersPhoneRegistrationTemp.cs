/*
 * Time-limits temporary phone-registration sessions. ValidateToken reads the window length from
 * system parameters and takes the current UTC time from the database. It refuses with
 * RegistrationTimeWindowExpired once the issue time plus the window lies before that time.
 */
using WeR.Infrastructure.Enums.ExternalParty;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty.PhoneRegistration;
using WeR.Infrastructure.Interfaces.Helpers;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.JsonEntities;
using WeR.Infrastructure.SystemParameters;

namespace WeR.Infrastructure.Interfaces.Credentials.ExternalParty.PhoneRegistration
{
    public class ExternalPartySessionTokenParametersPhoneRegistrationTemp : IExternalPartySessionTokenParameters, IExternalPartySessionTokenParametersPhoneRegistrationTemp
    {
        public AuthenticationProviderTypesEnum AuthenticationProvider => AuthenticationProviderTypesEnum.ExternalPartyPhoneRegistrationTemp;
        /// <summary>
        /// A temporary session of a phone registration lasts the registration window from its issue: the system parameter
        /// RegisterDeviceParameters/Default/RegistrationWindowTime, in seconds (120 when unset), its last second included as in
        /// AdlPanelHandler.ValidateTimeWindow.
        /// </summary>
        public void ValidateToken(IAdlSessionUser sessionUser)
        {
            // The value is read into an int, so the window is whole seconds.
            IocManager.Instance.Resolve<ISystemParametersManager>().Get(new SystemParameterKey("RegistrationWindowTime", "RegisterDeviceParameters"), out int seconds, 120);
            // It is compared with IssueTime.AddSeconds, so IssueTime must be UTC on this same
            // database clock for the window to come out right.
            var now = IocManager.Instance.Resolve<IDateTimeProviderDataAccess>().GetDbUtcTime();
            // The test is a strict less-than: with 120 seconds and an issue time of 10:00:00, the
            // check passes at exactly 10:02:00 and refuses just after it.
            ExternalPartySessionTokenParametersExtensions.Refuse(sessionUser.IssueTime.AddSeconds(seconds) < now,
                "Registration window time expired", ResponseCode.RegistrationTimeWindowExpired);
        }
    }
}
