namespace WeR.Infrastructure.Enums.AdlEventModel
{
    /// <summary>
    /// The kind of an alert message.
    /// </summary>
    public enum EVENT_TYPE
    {
        EVENT,
        ALERTS_EVENT,
        ALERT_SERVER,
        EVENT_SERVER,
        LowBattery
    }
}
