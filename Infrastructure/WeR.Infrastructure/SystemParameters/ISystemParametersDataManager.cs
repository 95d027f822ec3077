using System.Collections.Generic;

namespace WeR.Infrastructure.SystemParameters
{
    /// <summary>
    /// The system-parameters table.
    /// </summary>
    public interface ISystemParametersDataManager
    {
        /// <summary>
        /// The parameters of the key's caller name and identifier; only the key's own when it names a parameter key.
        /// </summary>
        List<SystemParameterData> GetSystemParameters(SystemParameterKey key);

        /// <summary>
        /// The key's parameter under its caller's other identifiers (e.g. vendors' ids), by identifier.
        /// </summary>
        List<SystemParameterData> GetSystemParametersOfOtherIdentifiers(SystemParameterKey key);
    }
}
