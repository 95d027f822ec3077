using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Alerts
{
    /// <summary>
    /// Turns the state of the alerts of special events into their own state.
    /// </summary>
    public interface IAlertStateHandler
    {
        bool ShouldRun(IAlertMsg alertMsg);
        AlertStateHandlerExtResult HandleEventState(IAlertMsg alertMsg, E_AlertType alertType);
    }
}
