using System;
using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.EventUploader;

namespace LORRITOR.EventUploader.BE.PanelCache
{
    public class HcPanelCacheDataAccess : IPanelCacheDataAccess
    {
        public PanelSubscriberRegistration GetSinglePanelData(int panelId) => throw new NotImplementedException();
        public IEnumerable<PanelSubscriberRegistration> GetAllPanelsData() => throw new NotImplementedException();
    }
}
