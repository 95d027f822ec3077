using System;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;

namespace WeR.DataAccess
{
    public class AlertsDal : IAlertsDal
    {
        public int GetIdFromActvtAlrtStsTblWithAlrtHndlrIdHasValue(int panelId, int filter) => throw new NotImplementedException();
        public int AddNewAlert(int iCpId, eAlertGroupType eAlrtGroupType, int alertState, DateTime alerttDateTime, string sAlrtInfo, string alertMessage, int alertId, int subStsId, string sPrm1, string sPrm2, string sPrm3, EHCP_EVENT? ehcpEvent, DateTime panelUtcTime, DateTime panelTime, DateTime serverTime, DateTime serverUtcTime, Guid alertRawId, E_AlertType eAlrtSubType, int ruleId, IAlertAttributeCollection alertAttributeCollection, DEVICE_TYPE? baseDeviceType) => throw new NotImplementedException();
        public void SaveManualAlert(int panelId, ManualAlertType alertType, string alertText, AlertStates alertState, string param1, string param2, int installId, IAlertMsg alertMsg) => throw new NotImplementedException();
    }
}
