using System;
using System.Collections.Generic;
using System.Data;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Panels;
using WeR.Infrastructure.ServicePackages;

namespace BL.PanelDetections.Alert
{
    public class PanelsDatabaseObject : IPanelsDataManager
    {
        public PanelServicePackage GetAccountPlan(int panelId) => throw new NotImplementedException();
        public PanelServicePackage GetAccountPlanById(int panelId, int packageId) => throw new NotImplementedException();
        public void SetAccountPlan(int panelId, int packageId) => throw new NotImplementedException();
        public List<PanelServicePackageBase> GetAvailableAccountPlans(int panelId) => throw new NotImplementedException();
        public DataTable GetAccountPlansHistoryDays(int panelGroupId, ServicePackageHistoryFilterParameters filterParameters) => throw new NotImplementedException();
        public DataTable GetAccountPlansHistoryDates(int panelGroupId, ServicePackageHistoryFilterParameters filterParameters) => throw new NotImplementedException();
        public IList<PanelCapability> GetPanelCapabilities(int panelId) => throw new NotImplementedException();
        public PanelConfigurationCollection GetPanelConfigurations(int panelId) => throw new NotImplementedException();
        public void SetPanelConfigurations(int panelId, PanelConfigurationCollection panelConfigurations) => throw new NotImplementedException();
        public PanelInfo GetPanelInfoById(int panelId) => throw new NotImplementedException();
        public List<UserPanelInfo> GetPanelInfoByUserEmail(string userName) => throw new NotImplementedException();
        public void SetDefaultPanel(string userName, int panelId) => throw new NotImplementedException();
        public DataTable PanelRegistrationValidationData(string panelSerialNumber) => throw new NotImplementedException();
        public void RemoveUnavailablePushToken(string expiredDeviceSubscriptionId) => throw new NotImplementedException();
    }
}
