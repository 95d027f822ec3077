/*
 * Defines two data holders that pair an external-party result with an error message. One adds
 * these values to device registration data, and the other carries them alone; both satisfy
 * IExtendedUpdateMobileApplicationDetails.
 */
using WeR.Infrastructure.Interfaces.Device;

namespace BL.Devices.ADL
{
    public class ExtendedDeviceWithRegistrationData : DeviceWithRegistrationData, IExtendedDeviceWithRegistrationData, IExtendedUpdateMobileApplicationDetails
    {
        private WeR.Infrastructure.Enums.ExternalParty.ExternalPartyResult externalResult;
        private string errorMessage;


        /// <summary>
        /// These properties only read and write their fields, with no checks; until set, the result
        /// is the enum's default value and the message is null.
        /// </summary>
        public WeR.Infrastructure.Enums.ExternalParty.ExternalPartyResult ExternalResult { get => externalResult; set => externalResult = value; }
        public string ErrorMessage { get => errorMessage; set => errorMessage = value; }
    }

    public class ExtendedUpdateMobileApplicationDetails : IExtendedUpdateMobileApplicationDetails
    {
        private WeR.Infrastructure.Enums.ExternalParty.ExternalPartyResult externalResult;
        private string errorMessage;


        /// <summary>
        /// These properties have the same pass-through behaviour and defaults as the ones above.
        /// </summary>
        public WeR.Infrastructure.Enums.ExternalParty.ExternalPartyResult ExternalResult { get => externalResult; set => externalResult = value; }
        public string ErrorMessage { get => errorMessage; set => errorMessage = value; }
    }
}
