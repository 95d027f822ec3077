namespace WeR.Infrastructure.Configuration
{
    /// <summary>
    /// Where a setting is read when the environment does not hold it.
    /// </summary>
    public enum ConfigurationProviderTypesEnum
    {
        EnvironmentVariable,
        AppConfig
    }
}
