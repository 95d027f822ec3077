namespace WeR.Infrastructure.Interfaces.Alerts
{
    /// <summary>
    /// An alert already recorded (a panel may send the same alert again).
    /// </summary>
    public interface IExistingAlertAttributes
    {
        int AlertId { get; }
    }
}
