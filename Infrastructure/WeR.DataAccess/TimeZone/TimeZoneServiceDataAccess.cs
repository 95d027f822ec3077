using WeR.Infrastructure.Interfaces.TimeZone;
using WeR.Infrastructure.TimeZone;

namespace WeR.DataAccess.TimeZone
{
    public class TimeZoneServiceDataAccess : ITimeZoneServiceDataAccess
    {
        /// <summary>The time zone with its name in the culture's language, or its own name where it has no translation; null when there is no such zone.</summary>
        public TimeZoneDto GetTimeZoneTranslation(int timeZoneId, string cultureName)
        {
            return SqlDataAccess.QueryFirst(
                "SELECT t.TimeZoneId, COALESCE(tt.Name, t.Name) AS Name FROM TimeZones t " +
                "LEFT JOIN TimeZoneTranslations tt ON tt.TimeZoneId = t.TimeZoneId AND tt.LanguageId = (SELECT LanguageId FROM Languages WHERE LanguageKey = @CultureName) " +
                "WHERE t.TimeZoneId = @TimeZoneId",
                r => new TimeZoneDto { TimeZoneId = r.Value<int>("TimeZoneId"), Name = r.Value<string>("Name") },
                ("TimeZoneId", timeZoneId), ("CultureName", cultureName));
        }

        public string GetOlsonIdByTimeZoneId(int timeZoneId)
        {
            return SqlDataAccess.Scalar<string>("SELECT OlsonId FROM TimeZones WHERE TimeZoneId = @TimeZoneId", ("TimeZoneId", timeZoneId));
        }

        public int? GetTimeZoneIdByOlsonId(string olsonId)
        {
            return SqlDataAccess.Scalar<int?>("SELECT TimeZoneId FROM TimeZones WHERE OlsonId = @OlsonId ORDER BY TimeZoneId LIMIT 1", ("OlsonId", olsonId));
        }

        /// <summary>Whether the vendor's accounts may have the time zone.</summary>
        public bool IsVendorTimeZone(int vendorId, int timeZoneId)
        {
            return SqlDataAccess.Scalar<bool>("SELECT EXISTS (SELECT 1 FROM VendorTimeZones WHERE VendorId = @VendorId AND TimeZoneId = @TimeZoneId)", ("VendorId", vendorId), ("TimeZoneId", timeZoneId));
        }
    }
}
