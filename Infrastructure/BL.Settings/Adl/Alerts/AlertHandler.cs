using System;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.Settings.Adl.Alerts
{
    public class AlertHandler : IAlertHandler
    {
        public void AddAlertRtProc(int iCpId, int iDevId, DateTime panelTime, DateTime serverTime, string iType, int iParam1, int iParam2, int iParam3, int iParam4, int iParam5, int iState, string originalMsg, DateTime panelUtcTime, DateTime serverUtcTime) => throw new NotImplementedException();
    }
}
