using System;
using System.ComponentModel;
using System.Linq;

namespace WeR.Infrastructure.SystemParameters
{
    /// <summary>
    /// Typed reading of the system-parameters table.
    /// </summary>
    public static class SystemParametersDataManagerExtensions
    {
        /// <summary>
        /// The key's value in the table, converted to <typeparamref name="T"/>; false when it has none or it does not convert.
        /// </summary>
        public static bool Load<T>(this ISystemParametersDataManager dataManager, SystemParameterKey key, out T value)
        {
            value = default;
            var text = dataManager.GetSystemParameters(key).FirstOrDefault()?.Value;
            if (text == null)
            {
                return false;
            }

            try
            {
                value = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(text);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
