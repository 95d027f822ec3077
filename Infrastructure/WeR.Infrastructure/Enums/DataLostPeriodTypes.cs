namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// Why a period of a panel's activity data is missing.
    /// </summary>
    public enum DataLostPeriodTypes
    {
        Undefined = 0,
        Regular = 1,
        InternetConnectionFailure = 2,
        SensorMissingInformation = 3,
        NoActivityDuringProDaySentAreTimes = 4
    }
}
