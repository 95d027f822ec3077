using System;
using System.ComponentModel;
using System.Configuration;
using WeR.Infrastructure.EnvironmentVariables;

namespace WeR.Infrastructure.Configuration
{
    /// <summary>
    /// Reads settings: the environment variable of the setting's name first, then the program's App.config appSettings, then the default.
    /// The configuration's database connection is the setting ConnectionString.
    /// </summary>
    public class ConfigurationReaderHandler
    {
        public static ConfigurationReaderHandler Instance { get; } = new ConfigurationReaderHandler();

        public T GetValue<T>(EnvironmentVariableTypesEnum key, T defaultValue = default,
            ConfigurationProviderTypesEnum configurationProvider = ConfigurationProviderTypesEnum.EnvironmentVariable)
        {
            return GetValue(key == EnvironmentVariableTypesEnum.Configuration ? "ConnectionString" : key.ToString(), defaultValue);
        }

        public T GetValue<T>(string key, T defaultValue = default)
        {
            var value = Environment.GetEnvironmentVariable(key);
            if (string.IsNullOrEmpty(value))
                value = ConfigurationManager.AppSettings[key];
            if (string.IsNullOrEmpty(value))
                return defaultValue;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)TypeDescriptor.GetConverter(type).ConvertFromInvariantString(value);
        }
    }
}
