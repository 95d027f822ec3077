namespace WeR.Infrastructure.Interfaces.Alerts
{
    /// <summary>
    /// Keeps the alerts that the alert handler's filters turned away.
    /// </summary>
    public interface IAlertHandlerDiscardedAlertsDal
    {
        void SaveDiscardedAlert(int panelId, DateTime serverTime, DateTime serverUtcTime, DateTime panelTime, DateTime panelUtcTime, string ehcpEvent, string alertJson);
    }
}
