using System.Collections.Generic;

namespace WeR.Infrastructure.SystemParameters
{
    /// <summary>
    /// Reads system parameters: the environment variable named CallerName__CallerIdentifier__ParameterKey first,
    /// then the system-parameters table (see <see cref="SystemParametersDataManagerExtensions"/>).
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

        /// <summary>
        /// The parameters of the key's caller (only the key's own when it names a parameter key), see
        /// <see cref="SystemParametersDataManagerExtensions.GetSystemParametersWithEnvironment"/>.
        /// </summary>
        public List<SystemParameterData> LoadDefenition(SystemParameterData systemParameterData) =>
            _systemParametersDataManager.GetSystemParametersWithEnvironment(systemParameterData.SystemParameterKey);
    }
}
