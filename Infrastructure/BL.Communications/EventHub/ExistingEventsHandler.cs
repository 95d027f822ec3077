using System;
using BL.PanelDetections.Alert;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.Communications.EventHub
{
    public class ExistingEventsHandler : IExistingEventsHandler
    {
        private readonly IAlertsDal _alertsDal;

        public ExistingEventsHandler(IAlertsDal alertsDal) => _alertsDal = alertsDal;

        /// <summary>The alert recorded from the panel alert of the raw id; null when none was.</summary>
        public IExistingAlertAttributes GetExistingAlertMsgByRawId(Guid alertRawId) =>
            _alertsDal.GetAlertIdByRawId(alertRawId) is int alertId ? new ExistingAlertAttributes { AlertId = alertId } : null;
    }
}
