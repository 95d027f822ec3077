namespace WeR.Infrastructure.Enums.Monitoring
{
    /// <summary>
    /// The state of an open alert.
    /// </summary>
    public enum STATE_TYPES
    {
        CRITICAL = 0
    }
}
