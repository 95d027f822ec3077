using System;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.PanelDetections.OutOfHome
{
    public class OutOfHomeHandler : IOutOfHomeHanlder
    {
        public void HandleOutOfHomeStart(int panelId, int deviceNumber, DateTime panelTime, DateTime panelUtcTime, bool fromPanel, int timeSinceLeftHomeMinutes) => throw new NotImplementedException();
        public void HandleOutOfHomeEnd(int panelId, bool sendNotification, DateTime panelTime, DateTime panelUtcTime, int timeSinceLeftHomeMinutes, bool fromPanel, int offsetFromUtc) => throw new NotImplementedException();
        public bool ShouldSendOutOfHomeConfigCommand(int panelId) => throw new NotImplementedException();
    }
}
