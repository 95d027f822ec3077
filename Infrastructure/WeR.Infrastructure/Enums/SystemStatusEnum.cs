namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// A resident's system status on the monitoring screen.
    /// </summary>
    public enum SystemStatusEnum
    {
        MAINTAINED,
        TREATMENT_RUNNING,
        GOTO_SERVICE,
        PERIPHERAL_CONNECTION_ALERT,
        CRITICAL
    }
}
