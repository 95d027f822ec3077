using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace WeR.Infrastructure.SystemParameters
{
    /// <summary>
    /// Reading of system parameters: the environment variable named CallerName__CallerIdentifier__ParameterKey (a null
    /// CallerIdentifier: Default) first, then the system-parameters table.
    /// </summary>
    public static class SystemParametersDataManagerExtensions
    {
        /// <summary>
        /// The key's value, converted to <typeparamref name="T"/>; false when it has none or it does not convert.
        /// </summary>
        public static bool Load<T>(this ISystemParametersDataManager dataManager, SystemParameterKey key, out T value)
        {
            value = default;
            var text = dataManager.GetSystemParametersWithEnvironment(key).FirstOrDefault()?.Value;
            if (text == null)
            {
                return false;
            }

            try
            {
                var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                value = (T)TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The key's parameters (all of its caller's when it names no parameter key): the table's rows, each environment
        /// variable CallerName__CallerIdentifier__ParameterKey standing before the row of its key (the table is not read
        /// when the variable of the key's own parameter key is set).
        /// </summary>
        public static List<SystemParameterData> GetSystemParametersWithEnvironment(this ISystemParametersDataManager dataManager, SystemParameterKey key)
        {
            var callerIdentifier = key.CallerIdentifier ?? SystemParameterKey.CallerIdentifierDefault;
            var prefix = new SystemParameterKey(string.Empty, key.CallerName, callerIdentifier).ToString();
            SystemParameterData Variable(string parameterKey, string value) =>
                new SystemParameterData { SystemParameterKey = new SystemParameterKey(parameterKey, key.CallerName, callerIdentifier), Value = value };
            if (key.ParameterKey != null)
            {
                var value = Environment.GetEnvironmentVariable(prefix + key.ParameterKey);
                return value != null ? new List<SystemParameterData> { Variable(key.ParameterKey, value) } : dataManager.GetSystemParameters(key);
            }

            var parameters = dataManager.GetSystemParameters(key);
            foreach (DictionaryEntry variable in Environment.GetEnvironmentVariables())
            {
                var name = (string)variable.Key;
                if (name.Length <= prefix.Length || !name.StartsWith(prefix, StringComparison.Ordinal))
                    continue;
                var parameterKey = name.Substring(prefix.Length);
                parameters.RemoveAll(o => o.SystemParameterKey.ParameterKey == parameterKey);
                parameters.Add(Variable(parameterKey, (string)variable.Value));
            }
            return parameters;
        }
    }
}
