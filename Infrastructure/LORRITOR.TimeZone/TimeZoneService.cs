using System;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.TimeZone;

namespace LORRITOR.TimeZone
{
    /// <summary>
    /// Converts times between UTC and a panel's time zone (the time zone id the panel row holds, looked up
    /// as its Olson id).
    /// </summary>
    public static class TimeZoneService
    {
        public static DateTime UTCtoLocal(DateTime utcTime, int timeZoneId)
        {
            var olsonId = IocManager.Instance.Resolve<ITimeZoneServiceDataAccess>().GetOlsonIdByTimeZoneId(timeZoneId);
            var timeZone = TimeZoneInfo.FindSystemTimeZoneById(olsonId);
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utcTime, DateTimeKind.Unspecified), timeZone);
        }
    }
}
