using WeR.Infrastructure.Interfaces.Users;

namespace WeR.Infrastructure.Extenders
{
    public static class CareGiverTypeExtender
    {
        /// <summary>
        /// Whether the text names the caregiver type (case ignored).
        /// </summary>
        public static bool IsCareGiverType(this string str, CareGiverType careGiverType)
        {
            return string.Equals(str?.Trim(), careGiverType.ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
