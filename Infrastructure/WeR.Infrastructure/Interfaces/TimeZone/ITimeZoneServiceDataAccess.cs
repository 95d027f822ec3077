/*
 * Reads time zones: a zone's translation for a culture, lookups between numeric ids and Olson ids
 * (the reverse one nullable), and whether a vendor has a zone.
 */
using WeR.Infrastructure.TimeZone;

namespace WeR.Infrastructure.Interfaces.TimeZone
{
    public interface ITimeZoneServiceDataAccess
    {
        TimeZoneDto GetTimeZoneTranslation(int timeZoneId, string cultureName);
        string GetOlsonIdByTimeZoneId(int timeZoneId);
        int? GetTimeZoneIdByOlsonId(string olsonId);
        bool IsVendorTimeZone(int vendorId, int timeZoneId);
    }
}
