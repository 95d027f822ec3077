using System;
using LORRITOR.TimeZone;
using WeR.Infrastructure.Entites.Account;
using WeR.Infrastructure.Entites.TimeZone;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;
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
            return new TimeInfo
            {
                PanelUtcTime = utcTime,
                PanelTime = timeZoneId.HasValue ? TimeZoneService.UTCtoLocal(utcTime, timeZoneId.Value) : utcTime,
                ServerUtcTime = DateTime.UtcNow,
                ServerTime = DateTime.Now
            };
        }

        /// <summary>The times now at the resident's panel (the server's local time where the panel has no time zone) and at the server.</summary>
        public TimeInfo HandleEventTimeZoneByPatientId(int patientId)
        {
            var panelId = IocManager.Instance.Resolve<IAdlProDayStoryReportDataAccess>().GetPanelIdByPatientId(patientId);
            var timeZoneId = IocManager.Instance.Resolve<IPanelsDataManagerAdl>().GetPanelDataFromDb(panelId)?.TimeZoneId;
            var utcNow = DateTime.UtcNow;
            return new TimeInfo
            {
                PanelTime = timeZoneId.HasValue ? TimeZoneService.UTCtoLocal(utcNow, timeZoneId.Value) : utcNow.ToLocalTime(),
                PanelUtcTime = utcNow,
                ServerTime = utcNow.ToLocalTime(),
                ServerUtcTime = utcNow
            };
        }

        /// <summary>The time zone of the Olson id and its offset from UTC now, in minutes; id 0 and offset 0 for a zone not known.</summary>
        public PanelTimeZoneData GetPanelTimeZoneServiceByOlsonId(string olsonId)
        {
            var timeZoneId = IocManager.Instance.Resolve<ITimeZoneServiceDataAccess>().GetTimeZoneIdByOlsonId(olsonId);
            if (timeZoneId == null || !TimeZoneInfo.TryFindSystemTimeZoneById(olsonId, out var timeZone))
                return new PanelTimeZoneData();
            return new PanelTimeZoneData { Id = timeZoneId.Value, TimeZoneOffSet = (int)timeZone.GetUtcOffset(DateTime.UtcNow).TotalMinutes };
        }
        public bool CheckTimeZoneForVendor(int vendorId, int timeZoneId) => IocManager.Instance.Resolve<ITimeZoneServiceDataAccess>().IsVendorTimeZone(vendorId, timeZoneId);
    }
}
