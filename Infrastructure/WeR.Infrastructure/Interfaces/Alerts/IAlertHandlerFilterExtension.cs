using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Alerts
{
    /// <summary>
    /// Decides whether the alert handler takes an alert.
    /// </summary>
    public interface IAlertHandlerFilterExtension
    {
        bool ShouldPass(IAlertMsg alertMsg);
    }
}
