using System;

namespace WeR.Infrastructure.Enums.Adl
{
    /// <summary>
    /// The database form of statuses.
    /// </summary>
    public static class StatusEnumExtensions
    {
        /// <summary>
        /// The form a status is kept in the database: its name.
        /// </summary>
        public static string ToDbString(this Enum value)
        {
            return value.ToString();
        }
    }
}
