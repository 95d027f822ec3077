namespace WeR.Infrastructure.Enums.User
{
    /// <summary>
    /// The order of the monitoring list.
    /// </summary>
    public enum GetMonitoringOrderByTypes
    {
        OverallStatus,
        AlarmTime,
        Id,
        LocationTime,
        FirstName,
        Location,
        Code,
        ServicePackage,
        ServicePackageCode,
        EnableActiveService,
        DeviceType
    }
}
