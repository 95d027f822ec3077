using System;
using System.Data.SqlClient;
using WeR.Infrastructure.Interfaces.Panel;

namespace WeR.DataAccess.ADL
{
    /// <summary>
    /// The last notified state of a device or mobile application for an event.
    /// </summary>
    public class PanelDeviceNotifiedRow : IPanelDeviceNotifiedRow
    {
        public long Sequence { get; set; }
        public string Status { get; set; }
        public DateTime? AlertSentUtc { get; set; }

        public static IPanelDeviceNotifiedRow Read(SqlDataReader reader) => new PanelDeviceNotifiedRow
        {
            Sequence = reader.Value<long>("Sequence"),
            Status = reader.Value<string>("Status"),
            AlertSentUtc = reader.Value<DateTime?>("AlertSentUtc")
        };
    }
}
