using System;
using System.Collections;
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

        /// <summary>
        /// The parameters of the key's caller (only the key's own when it names a parameter key): the table's rows, each
        /// environment variable CallerName__CallerIdentifier__ParameterKey standing before the row of its key.
        /// </summary>
        public List<SystemParameterData> LoadDefenition(SystemParameterData systemParameterData)
        {
            var key = systemParameterData.SystemParameterKey;
            var parameters = _systemParametersDataManager.GetSystemParameters(key);
            var callerIdentifier = key.CallerIdentifier ?? SystemParameterKey.CallerIdentifierDefault;
            var prefix = new SystemParameterKey(string.Empty, key.CallerName, callerIdentifier).ToString();
            foreach (DictionaryEntry variable in Environment.GetEnvironmentVariables())
            {
                var name = (string)variable.Key;
                var parameterKey = name.StartsWith(prefix, StringComparison.Ordinal) ? name.Substring(prefix.Length) : null;
                if (string.IsNullOrEmpty(parameterKey) || key.ParameterKey != null && parameterKey != key.ParameterKey)
                    continue;
                parameters.RemoveAll(o => o.SystemParameterKey.ParameterKey == parameterKey);
                parameters.Add(new SystemParameterData { SystemParameterKey = new SystemParameterKey(parameterKey, key.CallerName, callerIdentifier), Value = (string)variable.Value });
            }
            return parameters;
        }
    }
}
