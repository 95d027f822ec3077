using System;
using WeR.Infrastructure.Entites.Account;
using WeR.Infrastructure.Entites.TimeZone;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.TimeZone;

namespace BL.Settings.TimeZone
{
    public class TimeZoneEventHandler : ITimeZoneEventHandler
    {
        public TimeInfo HandleEventTimeZone(int panelId) => HandleEventTimeZoneWithDate(panelId, DateTime.UtcNow);

        /// <summary>The UTC time at the panel, in the panel's time zone (UTC when it has none), and the server's times now.</summary>
        public TimeInfo HandleEventTimeZoneWithDate(int panelId, DateTime utcTime)
        {
            var timeZoneId = IocManager.Instance.Resolve<IPanelsDataManagerAdl>().GetPanelDataFromDb(panelId)?.TimeZoneId;
            var olsonId = timeZoneId == null ? null : IocManager.Instance.Resolve<ITimeZoneServiceDataAccess>().GetOlsonIdByTimeZoneId(timeZoneId.Value);
            var zone = olsonId == null ? TimeZoneInfo.Utc : TimeZoneInfo.FindSystemTimeZoneById(olsonId);
            return new TimeInfo
            {
                PanelUtcTime = utcTime,
                PanelTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utcTime, DateTimeKind.Utc), zone),
                ServerUtcTime = DateTime.UtcNow,
                ServerTime = DateTime.Now
            };
        }
        public TimeInfo HandleEventTimeZoneByPatientId(int patientId) => throw new NotImplementedException();
        public PanelTimeZoneData GetPanelTimeZoneServiceByOlsonId(string olsonId) => throw new NotImplementedException();
        public bool CheckTimeZoneForVendor(int vendorId, int timeZoneId) => throw new NotImplementedException();
    }
}
