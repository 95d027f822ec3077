using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.EventUploader
{
    /// <summary>
    /// Which event-uploader subscribers each panel has.
    /// </summary>
    public interface IPanelCacheDataAccess
    {
        PanelSubscriberRegistration GetSinglePanelData(int panelId);

        IEnumerable<PanelSubscriberRegistration> GetAllPanelsData();
    }
}
