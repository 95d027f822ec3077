using System;
using System.Collections.Generic;
using System.Linq;

namespace WeR.Infrastructure.SystemParameters
{
    /// <summary>
    /// Reads system parameters: the environment variable named CallerName__CallerIdentifier__ParameterKey first,
    /// then the system-parameters table (see <see cref="SystemParametersDataManagerExtensions.Load{T}"/>).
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
            if (_systemParametersDataManager.Load(key, out value))
                return true;

            value = defaultValue;
            return false;
        }

        public List<SystemParameterData> LoadDefenition(SystemParameterData systemParameterData)
        {
            return _systemParametersDataManager.GetSystemParameters(systemParameterData.SystemParameterKey);
        }
    }
}
