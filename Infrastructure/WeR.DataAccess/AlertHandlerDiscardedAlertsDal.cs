/*
 * Stores one alert the alert handler discarded as an AlertHandlerDiscardedAlerts row. It keeps the
 * panel, the server's local and UTC times, the panel's local and UTC times, the event text and the
 * alert JSON exactly as the caller passes them.
 */
using System;
using WeR.Infrastructure.Interfaces.Alerts;

namespace WeR.DataAccess
{
    public class AlertHandlerDiscardedAlertsDal : IAlertHandlerDiscardedAlertsDal
    {
        public void SaveDiscardedAlert(int panelId, DateTime serverTime, DateTime serverUtcTime, DateTime panelTime, DateTime panelUtcTime, string ehcpEvent, string alertJson) =>
            SqlDataAccess.Execute(
                "INSERT INTO AlertHandlerDiscardedAlerts (PanelId, ServerTime, ServerUtcTime, PanelTime, PanelUtcTime, EhcpEvent, AlertJson) " +
                "VALUES (@PanelId, @ServerTime, @ServerUtcTime, @PanelTime, @PanelUtcTime, @EhcpEvent, @AlertJson)",
                ("PanelId", panelId), ("ServerTime", serverTime), ("ServerUtcTime", serverUtcTime), ("PanelTime", panelTime), ("PanelUtcTime", panelUtcTime),
                ("EhcpEvent", ehcpEvent), ("AlertJson", alertJson));
    }
}
