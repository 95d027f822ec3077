// Types of WeR.DataAccess that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.ExternalParty.Communication.Affiliated;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.PanelCommandSending;
using WeR.Infrastructure.Interfaces.Policies;
using WeR.Infrastructure.Interfaces.ServerCommands;
using WeR.Infrastructure.Interfaces.ServiceBroker;
using WeR.Infrastructure.Interfaces.Settings.Adl;

namespace WeR.DataAccess
{
    /// <summary>
    /// Declares no members, so it compiles only while IAffiliatedConfigurationDataAccess requires
    /// none. Every class below is empty in the same way, and the same holds for its interface.
    /// </summary>
    public class AffiliatedConfigurationDataAccess : IAffiliatedConfigurationDataAccess
    {
    }

    public class ConfigurationPoliciesDataAccess : IConfigurationPoliciesDataAccess
    {
    }

    public class DevicesDataAccess : IDevicesDataManager
    {
    }

    public class NonimmediateCommandsDataAccess : INonimmediateCommandsDataAccess
    {
    }

    public class PanelCommandsConfigurationDataAccess : IPanelCommandsConfigurationDataAccess
    {
    }

    public class PanelsEndPointDataAccess : IPanelEndPointDataAccess
    {
    }

    public class PhoneNumberRegistrationDataAccess : IPhoneNumberRegistrationDataAccess
    {
    }

    public class ResidentHourlyEpaComplianceRecordsDataAccess : IResidentHourlyEpaComplianceRecordsDataAccess
    {
    }

    public class ServiceBrokerDataAccess : IServiceBrokerDataAccess
    {
    }

    /// <summary>
    /// Like every class in this file, it holds no state and runs no query.
    /// </summary>
    public class SettingsDataAccess : ISettingsDataManager
    {
    }
}
