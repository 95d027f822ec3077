using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Notifies
{
    /// <summary>
    /// Tells the extensions that a panel message arrived.
    /// </summary>
    public interface INotifyPanelMessageArrivedHandler
    {
        void NotifyPanelMessageArrived(ICorePanelInformation panelInfo);
    }
}
