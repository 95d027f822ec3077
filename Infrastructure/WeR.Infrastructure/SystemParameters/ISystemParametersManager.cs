/*
 * Reads typed system parameters by key and loads the parameter rows that a definition's key names.
 */
using System.Collections.Generic;

namespace WeR.Infrastructure.SystemParameters
{
    public interface ISystemParametersManager
    {
        bool Get<T>(SystemParameterKey key, out T value);
        /// <summary>
        /// When the key has no value, or its value does not convert to T, this gives defaultValue
        /// and returns false.
        /// </summary>
        bool Get<T>(SystemParameterKey key, out T value, T defaultValue);
        List<SystemParameterData> LoadDefenition(SystemParameterData systemParameterData);
    }
}
