using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Alerts
{
    /// <summary>
    /// Updates an alert already recorded from the same alert sent again; true when the update is to be passed on.
    /// </summary>
    public interface IExistingEventUpdater
    {
        bool Update(IAlertMsg newAlertMsg, IExistingAlertAttributes existingAlertAttributes);
    }
}
