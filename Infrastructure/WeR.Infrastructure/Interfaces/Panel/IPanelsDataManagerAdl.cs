using System;
using WeR.Infrastructure.Reports;

namespace WeR.Infrastructure.Interfaces.Panel
{
    public interface IPanelsDataManagerAdl
    {
        IStepCountReportData GetStepCount(IStepCountReportFilter stepCountReportFilter);
        IPanelData GetPanelDataFromDb(int panelId);
        string GetPanelAccountByCpId(int panelId);
        int? GetPanelIdByAccountIdentifier(string accountIdentifier);
        int? GetPanelIdByResidentCode(string residentCode);
        string GetAccountNumberByResident(int userId);
        int GetOutOfHomeDurationFromConfigForTime(DateTime time);
    }
}
