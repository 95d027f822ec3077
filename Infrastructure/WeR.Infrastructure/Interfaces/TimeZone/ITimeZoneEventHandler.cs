using System;
using WeR.Infrastructure.Entites.Account;
using WeR.Infrastructure.Entites.TimeZone;

namespace WeR.Infrastructure.Interfaces.TimeZone
{
    /// <summary>
    /// Panels' time zones: the times of an event at the panel and at the server.
    /// </summary>
    public interface ITimeZoneEventHandler
    {
        /// <summary>
        /// The panel's and the server's times now.
        /// </summary>
        TimeInfo HandleEventTimeZone(int panelId);

        /// <summary>
        /// The panel's and the server's times of the UTC time.
        /// </summary>
        TimeInfo HandleEventTimeZoneWithDate(int panelId, DateTime utcTime);

        TimeInfo HandleEventTimeZoneByPatientId(int patientId);
        PanelTimeZoneData GetPanelTimeZoneServiceByOlsonId(string olsonId);
        bool CheckTimeZoneForVendor(int vendorId, int timeZoneId);
    }
}
