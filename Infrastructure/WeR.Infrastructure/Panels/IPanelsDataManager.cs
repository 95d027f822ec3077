/*
 * Declares the data calls for panels. They read and set a panel's service package (account plan)
 * and its configurations, list the plans a panel may take and its capabilities, and give plan
 * history for a panel group over a period. They also look panels up by id or by user, set a user's
 * default panel, check a serial number before registration, and drop a push token that is no
 * longer available.
 */
using System.Collections.Generic;
using System.Data;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.ServicePackages;

namespace WeR.Infrastructure.Panels
{
    /// <summary>
    /// Panels' data: service packages, capabilities, configurations, users' panels.
    /// </summary>
    public interface IPanelsDataManager
    {
        PanelServicePackage GetAccountPlan(int panelId);
        /// <summary>
        /// Gives a PanelServicePackage, whose Order ranks it among the packages, a lower order
        /// being a lesser package.
        /// </summary>
        PanelServicePackage GetAccountPlanById(int panelId, int packageId);
        void SetAccountPlan(int panelId, int packageId);
        List<PanelServicePackageBase> GetAvailableAccountPlans(int panelId);
        /// <summary>
        /// History is asked for a panel group, not a single panel, and limited to the filter's
        /// FromDate to ToDate.
        /// </summary>
        DataTable GetAccountPlansHistoryDays(int panelGroupId, ServicePackageHistoryFilterParameters filterParameters);
        DataTable GetAccountPlansHistoryDates(int panelGroupId, ServicePackageHistoryFilterParameters filterParameters);
        IList<PanelCapability> GetPanelCapabilities(int panelId);
        PanelConfigurationCollection GetPanelConfigurations(int panelId);
        void SetPanelConfigurations(int panelId, PanelConfigurationCollection panelConfigurations);
        PanelInfo GetPanelInfoById(int panelId);
        /// <summary>
        /// Takes the user's name as it is passed, though the method is named for an email.
        /// </summary>
        List<UserPanelInfo> GetPanelInfoByUserEmail(string userName);
        void SetDefaultPanel(string userName, int panelId);

        /// <summary>
        /// One row for the serial: PanelExists, PanelConnected, IsSuspended, RegistrationDate.
        /// </summary>
        DataTable PanelRegistrationValidationData(string panelSerialNumber);

        void RemoveUnavailablePushToken(string expiredDeviceSubscriptionId);
    }
}
