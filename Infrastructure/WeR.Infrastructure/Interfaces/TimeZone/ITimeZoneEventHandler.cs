using System;
using WeR.Infrastructure.Entites.TimeZone;

namespace WeR.Infrastructure.Interfaces.TimeZone
{
    public interface ITimeZoneEventHandler
    {
        TimeInfo HandleEventTimeZone(int panelId);
        TimeInfo HandleEventTimeZoneByPatientId(int patientId);
        TimeInfo HandleEventTimeZoneWithDate(int panelId, DateTime utcTime);
    }
}
