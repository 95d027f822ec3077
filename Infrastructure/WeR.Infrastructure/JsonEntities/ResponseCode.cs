/*
 * Success is 0 and each later code is one more in declaration order, so GenericError is 1 and
 * WrongPassword is 25; inserting or reordering members changes the value of every member after the
 * change.
 */
namespace WeR.Infrastructure.JsonEntities
{
    /// <summary>
    /// The result code of a request.
    /// </summary>
    public enum ResponseCode
    {
        /// <summary>
        /// Zero is also default(ResponseCode), so a Response field that was never set reads as
        /// Success.
        /// </summary>
        Success = 0,
        GenericError,
        AlreadyRunning,
        DevAssociationInvalidTypes,
        DeviceIsAlreadyPaired,
        DeviceSerialNumberNotInVendorRange,
        ErrorDeviceNotFound,
        InvalidPackageCode,
        InvalidTimeZone,
        InvalidToken,
        MobilePhoneExists,
        MonitoringStationFailedProvision,
        MonitoringStationNotSupported,
        NewActionInvalidByServicePackage,
        NotTheTimeForSendingCommand,
        PanelAlreadyRegistered,
        PanelIsOffline,
        PanelLicenseError,
        PanelNotFound,
        PanelSuspended,
        PasswordAlreadyExistInHistory,
        PasswordPolicyFailed,
        RegistrationTimeWindowExpired,
        ResidenIdNotFound,
        UserResetPasswordTokenExpired,
        WrongPassword
    }
}
