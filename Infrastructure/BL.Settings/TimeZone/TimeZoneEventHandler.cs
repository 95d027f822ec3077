using System;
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
        public PanelTimeZoneData GetPanelTimeZoneServiceByOlsonId(string olsonId) => throw new NotImplementedException();
        public bool CheckTimeZoneForVendor(int vendorId, int timeZoneId) => throw new NotImplementedException();
    }
}
