using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Alerts
{
    /// <summary>
    /// Turns a panel's event message into the alerts it raises.
    /// </summary>
    public interface IAlertProcessingHandler
    {
        bool ProcessAlert(IAlertMsg alertMsg, DateTime alertTime, int iCpId, string message);
    }
}
