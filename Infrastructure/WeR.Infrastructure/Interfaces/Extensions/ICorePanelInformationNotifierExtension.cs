using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Extensions
{
    /// <summary>
    /// Told, in order, of every message a panel sends.
    /// </summary>
    public interface ICorePanelInformationNotifierExtension
    {
        int Order { get; }
        void OnPanelMessageArrived(ICorePanelInformation panelInfo);
    }
}
