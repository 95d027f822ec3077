// Types of WeR.Infrastructure.Interfaces.ConfigurationFileCreation that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.ConfigurationFileCreation
{
    /// <summary>
    /// Declares no members; code that depends on this type can call nothing on it.
    /// </summary>
    public interface IAdlConfigFileBuilder
    {
    }

    public interface IAdlConfigFileBuilderData
    {
    }

    public interface IAdlConfigFileBuilderDataProvider
    {
    }

    /// <summary>
    /// The Batch, Db and ExternalFile InitData interfaces are separate empty types; none of them
    /// derives from IAdlConfigFileBuilderDataProvider.
    /// </summary>
    public interface IAdlConfigFileBuilderDataProviderInitDataBatch
    {
    }

    public interface IAdlConfigFileBuilderDataProviderInitDataDb
    {
    }

    public interface IAdlConfigFileBuilderDataProviderInitDataExternalFile
    {
    }

    public interface IAdlConfigFileBuilderFactory
    {
    }

    public interface IAdlConfigFileExternalFileJsonParser
    {
    }

    public interface IAdlConfigFileHandler
    {
    }

    /// <summary>
    /// Empty like the rest; nothing in the code ties it to IFtpUtilityConfigurationLoader.
    /// </summary>
    public interface IConfigFileFtpUtility
    {
    }

    public interface IFtpUtilityConfigurationLoader
    {
    }
}
