/*
 * Checks a session token bound to a mobile application device. The token carries an application
 * type and a device identifier. Validation looks up that device's push registration through the
 * IoC container and refuses the token when no registration is found or it belongs to another user.
 */
using WeR.Infrastructure.Enums.ExternalParty;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty.WithDevice;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Users;

namespace WeR.Infrastructure.Interfaces.Credentials.ExternalParty.WithDevice
{
    public class ExternalPartySessionTokenParametersWithDevice : IExternalPartySessionTokenParameters, IExternalPartySessionTokenParametersWithDevice
    {
        /// <summary>
        /// Fixed for this class, so every token of this kind reports the with-device provider
        /// whatever its other values.
        /// </summary>
        public AuthenticationProviderTypesEnum AuthenticationProvider => AuthenticationProviderTypesEnum.ExternalPartyWithDevice;
        public string ApplicationType { get; set; }
        public string DeviceIdentifier { get; set; }
        /// <summary>A session bound to a device (a mobile application) holds while that device is the session's user's.</summary>
        public void ValidateToken(IAdlSessionUser sessionUser)
        {
            // The registration is looked up by the pair of application type and device identifier,
            // and the data manager is resolved again on every call.
            var device = IocManager.Instance.Resolve<IDevicesDataManagerAdl>().GetMobileApplicationPushData(ApplicationType, DeviceIdentifier);
            // When no device is found, device?.UserId is null and null != 7 is true, so the token
            // is refused. A device of user 7 against session user 7 gives false and passes.
            ExternalPartySessionTokenParametersExtensions.Refuse(device?.UserId != sessionUser.UserId, $"Device {DeviceIdentifier} is not the session user's");
        }
    }
}
