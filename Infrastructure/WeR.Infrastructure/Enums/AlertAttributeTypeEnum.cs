/*
 * Lists the kinds of attribute an alert can carry.
 */
namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// The kind of an attribute attached to an alert.
    /// </summary>
    public enum AlertAttributeTypeEnum
    {
        ACTIVATION_DURATION,
        AREA,
        AdditionalOpActCode,
        BatteryStatus,
        CHL_MSG_CODE,
        GPSTimestamp,
        HighAccuracy,
        IsEnable,
        Latitude,
        LocationsServicesStatus,
        Longitude,
        MOBILE_ID,
        MessageFamily,
        MobileApplicationBleServicesEnable,
        MobileApplicationBleStatus,
        Panic,
        SenderId,
        SenderType,
        SensorLabel,
        /// <summary>
        /// Earlier members number 0 to 18 by position; this one is fixed at 207, so ZoneName after
        /// it is 208.
        /// </summary>
        UUniqueImportId_207 = 207,
        ZoneName
    }
}
