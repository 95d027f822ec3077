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
        public TimeInfo HandleEventTimeZone(int panelId) => throw new NotImplementedException();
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
