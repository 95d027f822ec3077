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
        /// <see cref="SystemParametersDataManagerExtensions.GetSystemParametersWithEnvironment"/>; a parameter named that
        /// the key's identifier has is followed by its rows under the caller's other identifiers (a vendor's), for the
        /// callers that pick one by identifier.
        /// </summary>
        public List<SystemParameterData> LoadDefenition(SystemParameterData systemParameterData)
        {
            var key = systemParameterData.SystemParameterKey;
            var parameters = _systemParametersDataManager.GetSystemParametersWithEnvironment(key);
            if (key.ParameterKey != null && parameters.Count > 0)
                parameters.AddRange(_systemParametersDataManager.GetSystemParametersOfOtherIdentifiers(key));
            return parameters;
        }
    }
}
