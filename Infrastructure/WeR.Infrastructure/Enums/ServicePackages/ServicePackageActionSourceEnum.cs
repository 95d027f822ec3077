namespace WeR.Infrastructure.Enums.ServicePackages
{
    /// <summary>
    /// Where an action checked against the service package comes from.
    /// </summary>
    public enum ServicePackageActionSourceEnum
    {
        Account,
        Commands,
        Configuration,
        DatesHistoryRequest,
        Device,
        DeviceVideo,
        History,
        Rules,
        Stream
    }
}
