using System;
using WeR.Infrastructure.Interfaces.TimeZone;
using WeR.Infrastructure.TimeZone;

namespace WeR.DataAccess.TimeZone
{
    public class TimeZoneServiceDataAccess : ITimeZoneServiceDataAccess
    {
        public TimeZoneDto GetTimeZoneTranslation(int timeZoneId, string cultureName) => throw new NotImplementedException();
        public string GetOlsonIdByTimeZoneId(int timeZoneId) => throw new NotImplementedException();
    }
}
