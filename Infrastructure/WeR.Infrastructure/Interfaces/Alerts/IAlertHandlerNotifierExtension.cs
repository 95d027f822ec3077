using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Alerts
{
    /// <summary>
    /// Told of each alert the alert handler took.
    /// </summary>
    public interface IAlertHandlerNotifierExtension
    {
        void Notify(IAlertMsg alertMsg);
    }
}
