namespace WeR.Infrastructure.Configuration
{
    /// <summary>
    /// Reads a setting by its key, with the default the caller gives.
    /// </summary>
    public static class Config
    {
        public static T GetSettingByKey<T>(string key, T defaultValue = default)
        {
            return ConfigurationReaderHandler.Instance.GetValue(key, defaultValue);
        }
    }
}
