using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace WeR.Infrastructure.SystemParameters
{
    /// <summary>
    /// Reads system parameters: the environment variable named CallerName__CallerIdentifier__ParameterKey first,
    /// then the system-parameters table.
    /// </summary>
    public class SystemParametersManager : ISystemParametersManager
    {
        private readonly ISystemParametersDataManager _systemParametersDataManager;

        public SystemParametersManager(ISystemParametersDataManager systemParametersDataManager)
        {
            _systemParametersDataManager = systemParametersDataManager;
        }

        public bool Get<T>(SystemParameterKey key, out T value) => Get(key, out value, default);

        public bool Get<T>(SystemParameterKey key, out T value, T defaultValue)
        {
            var text = Environment.GetEnvironmentVariable(key.ToString())
                       ?? _systemParametersDataManager.GetSystemParameters(key).FirstOrDefault()?.Value;
            if (text == null)
            {
                value = defaultValue;
                return false;
            }

            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            value = (T)TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
            return true;
        }

        public List<SystemParameterData> LoadDefenition(SystemParameterData systemParameterData)
        {
            return _systemParametersDataManager.GetSystemParameters(systemParameterData.SystemParameterKey);
        }
    }
}
