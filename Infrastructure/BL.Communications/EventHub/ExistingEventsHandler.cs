using System;
using BL.PanelDetections.Alert;
using WeR.DataAccess;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.Communications.EventHub
{
    public class ExistingEventsHandler : IExistingEventsHandler
    {
        /// <summary>The alert recorded from the panel alert of the raw id; null when none was.</summary>
        public IExistingAlertAttributes GetExistingAlertMsgByRawId(Guid alertRawId) => SqlDataAccess.QueryFirst(
            "SELECT iAlertStatusId FROM ActvtAlrtStsTbl WHERE AlertRawId = @AlertRawId ORDER BY iAlertStatusId LIMIT 1",
            r => new ExistingAlertAttributes { AlertId = r.Value<int>("iAlertStatusId") }, ("AlertRawId", alertRawId));
    }
}
