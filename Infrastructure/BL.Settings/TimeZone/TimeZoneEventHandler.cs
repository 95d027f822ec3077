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
        /// <summary>Now in the panel's time zone (UTC for a panel without one) and on the server.</summary>
        public TimeInfo HandleEventTimeZone(int panelId)
        {
            var utcNow = DateTime.UtcNow;
            var timeZoneId = IocManager.Instance.Resolve<IPanelsDataManagerAdl>().GetPanelDataFromDb(panelId)?.TimeZoneId;
            return new TimeInfo
            {
                PanelTime = timeZoneId == null ? utcNow : TimeZoneService.UTCtoLocal(utcNow, timeZoneId.Value),
                PanelUtcTime = utcNow,
                ServerTime = utcNow.ToLocalTime(),
                ServerUtcTime = utcNow
            };
        }
        public TimeInfo HandleEventTimeZoneWithDate(int panelId, DateTime utcTime) => throw new NotImplementedException();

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

        public PanelTimeZoneData GetPanelTimeZoneServiceByOlsonId(string olsonId) => throw new NotImplementedException();
        public bool CheckTimeZoneForVendor(int vendorId, int timeZoneId) => throw new NotImplementedException();
    }
}
