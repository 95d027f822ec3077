using System;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.PanelDetections.Alert
{
    public class CommunicationChannelFaultAlertStateHandler : IAlertStateHandler
    {
        public bool ShouldRun(IAlertMsg alertMsg) => throw new NotImplementedException();
        public AlertStateHandlerExtResult HandleEventState(IAlertMsg alertMsg, E_AlertType alertType) => throw new NotImplementedException();
    }
}
