using System;
using System.ComponentModel;
using System.Linq;

namespace WeR.Infrastructure.SystemParameters
{
    /// <summary>
    /// Typed reading of system parameters: the environment variable named CallerName__CallerIdentifier__ParameterKey
    /// first, then the system-parameters table.
    /// </summary>
    public static class SystemParametersDataManagerExtensions
    {
        /// <summary>
        /// The key's value, converted to <typeparamref name="T"/>; false when it has none or it does not convert.
        /// </summary>
        public static bool Load<T>(this ISystemParametersDataManager dataManager, SystemParameterKey key, out T value)
        {
            value = default;
            var text = Environment.GetEnvironmentVariable(key.ToString()) ?? dataManager.GetSystemParameters(key).FirstOrDefault()?.Value;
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
    }
}
