using System;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.PanelDetections.Alert
{
    public class AlertMsgEventUploaderFilter : IAlertMsgEventUploaderFilter
    {
        public bool IsFiltered(IAlertMsg alertMsg) => throw new NotImplementedException();
    }
}
