/*
 * Stores one server event as a ServerEvents row. Its panel, type, device, the three times, sender
 * and computed sequence each go into their own column, and a serialized copy goes alongside them.
 * The event type is stored as its enum name. When the caller passes null for the serialized form,
 * Json.NET serializes the whole event.
 */
using Newtonsoft.Json;
using WeR.Infrastructure.Interfaces.ServerEvent;

namespace WeR.DataAccess.ADL
{
    /// <summary>
    /// Has no state, so each call is one independent INSERT through SqlDataAccess.
    /// </summary>
    public class ServerEventsDataAccess : IServerEventsDataAccess
    {
        /// <summary>Saves the event with its serialized form (the event as JSON when none is given).</summary>
        public void SaveServerEvents(IServerEvent serverEvent, string serializedEvent) =>
            SqlDataAccess.Execute("INSERT INTO ServerEvents (PanelId, EventType, DeviceId, PanelTime, PanelUtcTime, ServerUtcTime, SenderId, SenderType, Sequence, SerializedEvent) " +
                "VALUES (@PanelId, @EventType, @DeviceId, @PanelTime, @PanelUtcTime, @ServerUtcTime, @SenderId, @SenderType, @Sequence, @SerializedEvent)",
                ("PanelId", serverEvent.PanelId), ("EventType", serverEvent.EventType.ToString()), ("DeviceId", serverEvent.DeviceId),
                ("PanelTime", serverEvent.LocalTime), ("PanelUtcTime", serverEvent.UtcTime), ("ServerUtcTime", serverEvent.ServerUtcTime),
                ("SenderId", serverEvent.SenderId), ("SenderType", serverEvent.SenderType), ("Sequence", serverEvent.SequenceCalculated),
                ("SerializedEvent", serializedEvent ?? JsonConvert.SerializeObject(serverEvent)));
    }
}
