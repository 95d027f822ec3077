namespace WeR.Infrastructure.Enums.AdlEventModel
{
    /// <summary>
    /// The state an alert is published in (0 is on, as the other publishers send it).
    /// </summary>
    public enum eAlertState
    {
        On = 0
    }
}
