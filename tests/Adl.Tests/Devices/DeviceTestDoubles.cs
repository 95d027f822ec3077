using System;
using System.Collections.Generic;
using System.Data;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Enums.ServicePackages;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.Interfaces.ServicePackages;
using WeR.Infrastructure.Panels;
using WeR.Infrastructure.ServicePackages;
using WeR.Infrastructure.States;
using Xunit;

namespace Adl.Tests.Devices
{
    /// <summary>
    /// The code under test resolves from the one IocManager.Instance; tests that register into it run alone.
    /// </summary>
    [CollectionDefinition("IocManager.Instance", DisableParallelization = true)]
    public class IocManagerInstanceCollection
    {
    }

    /// <summary>
    /// A device whose kind is given (DeviceAdl works it out from the activity type).
    /// </summary>
    internal class GivenDevice : IDeviceAdl
    {
        /// <summary>
        /// Every member is a plain settable property with no checks. A test sets only the fields
        /// the code under test reads, and the rest keep their defaults of null, zero or
        /// DateTime.MinValue.
        /// </summary>
        public int Id { get; set; }
        public int DeviceId { get; set; }
        public int DeviceFamily { get; set; }
        public DEVICE_TYPE? BaseDeviceType { get; set; }
        public AdlDeviceTypeEnum DeviceType { get; set; }
        public string DeviceIdentifier { get; set; }
        public string Serial { get; set; }
        public ActvtTypes ActivityType { get; set; }
        public string Label { get; set; }
        public IPanelInformationRecordAttributeCollection DeviceAttributes { get; set; }
        public bool IsCamera { get; set; }
        public DateTime CreatedUtc { get; set; }
        public DateTime UpdatedUtc { get; set; }
        public DateTime RegistrationProcessStartUtc { get; set; }
        public AdlHardwareDeviceTypeEnum? HardwareType { get; set; }
        public IDeviceAdl RelatedDevice { get; set; }
        public IDeviceAssociationCollection DeviceAssociations { get; set; }
        /// <summary>
        /// This is fixed to false whatever RegistrationProcessStartUtc holds, so a device built
        /// from this double always reads as having no registration process under way.
        /// </summary>
        public bool RegistrationProcessHasValue() => false;
    }

    /// <summary>
    /// Gives IPanelInformationRecordAttributeCollection a plain dictionary body, so a test can fill
    /// device attributes with a collection initializer keyed by attribute type. As with any
    /// Dictionary, adding the same key twice throws.
    /// </summary>
    internal class AttributeCollection : Dictionary<PanelInformationRecordAttributeTypeEnum, string>, IPanelInformationRecordAttributeCollection
    {
    }

    internal class GivenAction : IServicePackageAction
    {
        /// <summary>
        /// Category defaults to None, so a bare source such as Rules or Commands builds an action
        /// with no category. The IP camera case passes Configuration together with IpCamera.
        /// </summary>
        public GivenAction(ServicePackageActionSourceEnum source, ServicePackageActionCategoryEnum category = ServicePackageActionCategoryEnum.None)
        {
            Source = source;
            Category = category;
        }

        public ServicePackageActionSourceEnum Source { get; }
        public ServicePackageActionCategoryEnum Category { get; }
        public ServicePackageActionSubCategoryEnum SubCategory => ServicePackageActionSubCategoryEnum.None;
    }

    /// <summary>
    /// The panel's service package and system state that the service-package validators read.
    /// </summary>
    internal class GivenPanelsDataManager : IPanelsDataManager
    {
        /// <summary>
        /// This field is static because the container builds this type itself from the
        /// registration, which leaves the test no handle on the instance. A value set here is
        /// shared by every instance and every test, which is why those tests sit in the
        /// non-parallel collection.
        /// </summary>
        public static PanelServicePackage AccountPlan;

        /// <summary>
        /// Returns the stored plan whatever the panel id, and null until a test sets it.
        /// </summary>
        public PanelServicePackage GetAccountPlan(int panelId) => AccountPlan;
        /// <summary>
        /// The remaining members lie outside what the validators read here, and they throw, so a
        /// call to any of them shows up as a failing test.
        /// </summary>
        public PanelServicePackage GetAccountPlanById(int panelId, int packageId) => throw new NotSupportedException();
        public void SetAccountPlan(int panelId, int packageId) => throw new NotSupportedException();
        public List<PanelServicePackageBase> GetAvailableAccountPlans(int panelId) => throw new NotSupportedException();
        public DataTable GetAccountPlansHistoryDays(int panelGroupId, ServicePackageHistoryFilterParameters filterParameters) => throw new NotSupportedException();
        public DataTable GetAccountPlansHistoryDates(int panelGroupId, ServicePackageHistoryFilterParameters filterParameters) => throw new NotSupportedException();
        public IList<PanelCapability> GetPanelCapabilities(int panelId) => throw new NotSupportedException();
        public PanelConfigurationCollection GetPanelConfigurations(int panelId) => throw new NotSupportedException();
        public void SetPanelConfigurations(int panelId, PanelConfigurationCollection panelConfigurations) => throw new NotSupportedException();
        public PanelInfo GetPanelInfoById(int panelId) => throw new NotSupportedException();
        public List<UserPanelInfo> GetPanelInfoByUserEmail(string userName) => throw new NotSupportedException();
        public void SetDefaultPanel(string userName, int panelId) => throw new NotSupportedException();
        public DataTable PanelRegistrationValidationData(string panelSerialNumber) => throw new NotSupportedException();
        public void RemoveUnavailablePushToken(string expiredDeviceSubscriptionId) => throw new NotSupportedException();
    }

    internal class GivenStatesDataManager : IStatesDataManager
    {
        /// <summary>
        /// Shared through a static field for the same reason as AccountPlan. A test changes its
        /// UsersState in place between validations.
        /// </summary>
        public static State SystemState;

        /// <summary>
        /// Ignores the account, panel, version, sequence and device identifier and returns the same
        /// State object each time, so a change a test makes to it is seen by the next call.
        /// </summary>
        public State GetSystemState(string account, int panelId, int stateVersion, int fromSequence, string deviceIdentifier) => SystemState;

        public DateTime GetDbTime() => throw new NotSupportedException();
    }
}
