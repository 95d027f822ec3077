using System;
using LORRITOR.TimeZone;
using WeR.Infrastructure.Entites.Account;
using WeR.Infrastructure.Entites.TimeZone;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Panel;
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
        public TimeInfo HandleEventTimeZoneByPatientId(int patientId) => throw new NotImplementedException();
        public PanelTimeZoneData GetPanelTimeZoneServiceByOlsonId(string olsonId) => throw new NotImplementedException();
        public bool CheckTimeZoneForVendor(int vendorId, int timeZoneId) => throw new NotImplementedException();
    }
}
