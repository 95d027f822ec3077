namespace WeR.Infrastructure.Enums.AdlEventModel
{
    /// <summary>
    /// The state an alert is recorded in. Alerts come with their level as a number, 0 (on) up to 3 (ended);
    /// reports are recorded above them.
    /// </summary>
    public enum EventState
    {
        Report = 4
    }
}
