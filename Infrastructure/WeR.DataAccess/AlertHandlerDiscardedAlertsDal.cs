using System;
using WeR.Infrastructure.Interfaces.Alerts;

namespace WeR.DataAccess
{
    public class AlertHandlerDiscardedAlertsDal : IAlertHandlerDiscardedAlertsDal
    {
        public void SaveDiscardedAlert(int panelId, DateTime serverTime, DateTime serverUtcTime, DateTime panelTime, DateTime panelUtcTime, string ehcpEvent, string alertJson) => throw new NotImplementedException();
    }
}
