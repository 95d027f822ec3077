/*
 * Reads the SystemParameters rows of one caller: either its own parameters, or the values one
 * parameter has under the caller's other identifiers. In both queries a null CallerIdentifier
 * stands for SystemParameterKey.CallerIdentifierDefault.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using WeR.Infrastructure.SystemParameters;

namespace WeR.DataAccess
{
    public class SystemParametersDataAccess : ISystemParametersDataManager
    {
        public List<SystemParameterData> GetSystemParameters(SystemParameterKey key)
        {
            // The ParameterKey filter is appended only when a key is given. Otherwise every
            // parameter of that caller and identifier comes back, ordered by key. @ParameterKey is
            // passed either way.
            return SqlDataAccess.Query(
                "SELECT CallerName, CallerIdentifier, ParameterKey, Value FROM SystemParameters WHERE CallerName = @CallerName AND CallerIdentifier = @CallerIdentifier"
                + (key.ParameterKey != null ? " AND ParameterKey = @ParameterKey" : string.Empty) + " ORDER BY ParameterKey",
                Read, ("CallerName", key.CallerName), ("CallerIdentifier", key.CallerIdentifier ?? SystemParameterKey.CallerIdentifierDefault), ("ParameterKey", key.ParameterKey));
        }

        public List<SystemParameterData> GetSystemParametersOfOtherIdentifiers(SystemParameterKey key)
        {
            // The given identifier, or the default when it is null, is excluded, and the remaining
            // rows are ordered by identifier.
            return SqlDataAccess.Query(
                "SELECT CallerName, CallerIdentifier, ParameterKey, Value FROM SystemParameters WHERE CallerName = @CallerName AND ParameterKey = @ParameterKey " +
                "AND CallerIdentifier <> @CallerIdentifier ORDER BY CallerIdentifier",
                Read, ("CallerName", key.CallerName), ("CallerIdentifier", key.CallerIdentifier ?? SystemParameterKey.CallerIdentifierDefault), ("ParameterKey", key.ParameterKey));
        }

        private static SystemParameterData Read(SqlDataReader r) => new SystemParameterData
        {
            SystemParameterKey = new SystemParameterKey(r.Value<string>("ParameterKey"), r.Value<string>("CallerName"), r.Value<string>("CallerIdentifier")),
            Value = r.Value<string>("Value")
        };
    }
}
