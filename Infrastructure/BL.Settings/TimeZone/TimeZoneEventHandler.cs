using System;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Entites.Account;
using WeR.Infrastructure.Entites.TimeZone;
using WeR.Infrastructure.Interfaces.TimeZone;

namespace BL.Settings.TimeZone
{
    public class TimeZoneEventHandler : ITimeZoneEventHandler
    {
        public TimeInfo HandleEventTimeZone(int panelId) => throw new NotImplementedException();
        public TimeInfo HandleEventTimeZoneWithDate(int panelId, DateTime utcTime) => throw new NotImplementedException();
        public TimeInfo HandleEventTimeZoneByPatientId(int patientId) => throw new NotImplementedException();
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
