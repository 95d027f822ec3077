namespace WeR.Infrastructure.Interfaces.Alerts
{
    /// <summary>
    /// Keeps the raw real-time alerts of panels.
    /// </summary>
    public interface IAlertHandler
    {
        void AddAlertRtProc(int iCpId, int iDevId, DateTime panelTime, DateTime serverTime, string iType, int iParam1, int iParam2,
            int iParam3, int iParam4, int iParam5, int iState, string originalMsg, DateTime panelUtcTime, DateTime serverUtcTime);
    }
}
