// Types of BL.Settings.Adl.ConfigFileGeneration that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.ConfigurationFileCreation;
using WeR.Infrastructure.Interfaces.ExternalParty.Communication.Affiliated;
using WeR.Infrastructure.Interfaces.PasswordPolicy;
using WeR.Infrastructure.Interfaces.Vendors;

namespace BL.Settings.Adl.ConfigFileGeneration
{
    /// <summary>
    /// Declares no members; AdlConfigFileBuilderAnalytics below implements the same interface and
    /// is equally empty, so the two differ only in name.
    /// </summary>
    public class AdlConfigFileBuilder : IAdlConfigFileBuilder
    {
    }

    public class AdlConfigFileBuilderAnalytics : IAdlConfigFileBuilder
    {
    }

    public class AdlConfigFileBuilderData : IAdlConfigFileBuilderData
    {
    }

    /// <summary>
    /// First of three empty IAdlConfigFileBuilderDataProvider classes whose names match the members
    /// of AdlConfigFileBuilderDataProviderTypeEnum; nothing in this file links the enum to them.
    /// </summary>
    public class AdlConfigFileBuilderDataProviderBatch : IAdlConfigFileBuilderDataProvider
    {
    }

    public class AdlConfigFileBuilderDataProviderDb : IAdlConfigFileBuilderDataProvider
    {
    }

    public class AdlConfigFileBuilderDataProviderExternalFile : IAdlConfigFileBuilderDataProvider
    {
    }

    /// <summary>
    /// Each of the three init data classes has its own interface rather than sharing one, and all
    /// three are empty.
    /// </summary>
    public class AdlConfigFileBuilderDataProviderInitDataBatch : IAdlConfigFileBuilderDataProviderInitDataBatch
    {
    }

    public class AdlConfigFileBuilderDataProviderInitDataDb : IAdlConfigFileBuilderDataProviderInitDataDb
    {
    }

    public class AdlConfigFileBuilderDataProviderInitDataExternalFile : IAdlConfigFileBuilderDataProviderInitDataExternalFile
    {
    }

    /// <summary>
    /// Members take implicit values, Batch 0, Db 1 and ExternalFile 2, so inserting or reordering
    /// members changes the number of each.
    /// </summary>
    public enum AdlConfigFileBuilderDataProviderTypeEnum
    {
        Batch,
        Db,
        ExternalFile
    }

    /// <summary>
    /// Not abstract and not derived from in this file; it declares no members.
    /// </summary>
    public class AdlConfigFileBuilderFactoryBase : IAdlConfigFileBuilderFactory
    {
    }

    public class AdlConfigFileExternalFileJsonParser : IAdlConfigFileExternalFileJsonParser
    {
    }

    public class AdlConfigFileHandler : IAdlConfigFileHandler
    {
    }

    public class AffiliatedConfigurationParametersGroups : IAffiliatedConfigurationParametersGroups
    {
    }

    public class AffiliatedConfigurationRequestParameters : IAffiliatedConfigurationRequestParameters
    {
    }

    public class AffiliatedConfigurationRequestTokenParameters : IAffiliatedConfigurationRequestTokenParameters
    {
    }

    public class ConfigFileFtpUtility : IConfigFileFtpUtility
    {
    }

    public class FtpUtilityConfigurationLoader : IFtpUtilityConfigurationLoader
    {
    }

    /// <summary>
    /// The singular and plural password history types are separate empty classes with separate
    /// interfaces.
    /// </summary>
    public class PasswordHistoryGeneration : IPasswordHistoryGeneration
    {
    }

    public class PasswordHistoryGenerations : IPasswordHistoryGenerations
    {
    }

    public class VendorConfigurationSettings : IVendorConfigurationSettings
    {
    }
}
