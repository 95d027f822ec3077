namespace WeR.Infrastructure.Interfaces.Alerts
{
    /// <summary>
    /// Finds alerts already recorded.
    /// </summary>
    public interface IExistingEventsHandler
    {
        IExistingAlertAttributes GetExistingAlertMsgByRawId(Guid alertRawId);
    }
}
