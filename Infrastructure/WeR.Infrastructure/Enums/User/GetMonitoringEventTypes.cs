namespace WeR.Infrastructure.Enums.User
{
    /// <summary>
    /// The alert types (priorities) the monitoring list is narrowed to.
    /// </summary>
    public enum GetMonitoringEventTypes
    {
    }
}
