using System.Linq;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Extensions;
using WeR.Infrastructure.Interfaces.Notifies;

namespace BL.Parsing.Notifies
{
    /// <summary>
    /// Handler for notifying extension that panel message was arrived
    /// </summary>
    public class NotifyPanelMessageArrivedHandler : INotifyPanelMessageArrivedHandler
    {
        #region Public functions

        /// <summary>
        /// Notifies the panel message arrived.
        /// </summary>
        /// <param name="panelInfo">The panel information.</param>
        public void NotifyPanelMessageArrived(ICorePanelInformation panelInfo)
        {
            // Extensions are resolved again on every call and run in ascending Order. OrderBy is
            // stable, so extensions with equal Order keep their resolution order. An exception
            // from one extension stops the ones after it.
            foreach (var extension in IocManager.Instance.ResolveAll<ICorePanelInformationNotifierExtension>().OrderBy(o => o.Order))
            {
                extension.OnPanelMessageArrived(panelInfo);
            }
        }
        #endregion
    }
}
