/*
 * Builds comma-separated debug tables from lists of report clusters and of several kinds of event
 * records. Each public ToDebugCsv overload writes one header line and then one line per list item,
 * which it gets from the private ToCsvEventLine overload chosen by the item's static type. The
 * header builders and line builders all join their fields with the single shared separator field,
 * so changing it changes every table. Cluster rows and the cluster header reuse the event row and
 * event header and then append one extra column.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

namespace BL.Reports.AdlProDayStoryReport
{
    static class ReportDataExt
    {
        /// <summary>
        /// Output is the cluster header followed by one line per cluster, each ended by
        /// AppendLine's newline; an empty list gives just the header line, and a null list throws
        /// when the foreach starts.
        /// </summary>
        public static string ToDebugCsv(this List<IClusterData> clusters)
        {
            var csvTable = new System.Text.StringBuilder();
            csvTable.AppendLine(GetClusterHeaderLine());

            foreach (var cluster in clusters)
            {
                csvTable.AppendLine(cluster.ToCsvEventLine());
            }
            return csvTable.ToString();
        }

        /// <summary>
        /// Same pattern as the cluster overload, using the nine-column event header; for two events
        /// the result is three lines: the header, then each event in list order.
        /// </summary>
        public static string ToDebugCsv(this List<IEventData> events)
        {
            var csvTable = new System.Text.StringBuilder();
            csvTable.AppendLine(GetEventHeaderLine());

            foreach (var eventData in events)
            {
                csvTable.AppendLine(eventData.ToCsvEventLine());
            }
            return csvTable.ToString();
        }

        /// <summary>
        /// Uses the event header, while each row carries Id, the three timing fields and the four
        /// Previous* values.
        /// </summary>
        public static string ToDebugCsv(this List<IEventDataUnknown> events)
        {
            var csvTable = new System.Text.StringBuilder();
            csvTable.AppendLine(GetEventHeaderLine());

            foreach (var eventData in events)
            {
                csvTable.AppendLine(eventData.ToCsvEventLine());
            }
            return csvTable.ToString();
        }
        /// <summary>
        /// Uses the event header; each row holds Id, the three timing fields, LogicalLocation and
        /// LogicalActivity.
        /// </summary>
        public static string ToDebugCsv(this List<IEventDataOutOfHome> events)
        {
            var csvTable = new System.Text.StringBuilder();
            csvTable.AppendLine(GetEventHeaderLine());

            foreach (var eventData in events)
            {
                csvTable.AppendLine(eventData.ToCsvEventLine());
            }
            return csvTable.ToString();
        }

        /// <summary>
        /// Uses the event header; each row holds only Id, StartTime, EndTime and Duration.
        /// </summary>
        public static string ToDebugCsv(this List<IEventDataLost> events)
        {
            var csvTable = new System.Text.StringBuilder();
            csvTable.AppendLine(GetEventHeaderLine());

            foreach (var eventData in events)
            {
                csvTable.AppendLine(eventData.ToCsvEventLine());
            }
            return csvTable.ToString();
        }

        /// <summary>
        /// Shared by every header and row builder in this class, so all tables use the same
        /// separator.
        /// </summary>
        private static string _sp = ",";


        /// <summary>
        /// Writes the nine values in the same order as GetEventHeaderLine, so each value sits under
        /// its matching header name.
        /// </summary>
        private static string ToCsvEventLine(this IEventData eventData)
        {
            var lineCsv = new System.Text.StringBuilder();
            lineCsv.Append(eventData.Id);
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.DeviceId);
            lineCsv.Append(_sp);
            // A null or empty label becomes an empty field, and any other label is trimmed, so a
            // label of "  Hall " is written as "Hall".
            lineCsv.Append((string.IsNullOrEmpty(eventData.DeviceLabel) ? string.Empty : eventData.DeviceLabel.Trim()));
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.StartTime);
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.EndTime);
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.Duration);
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.LogicalLocation);
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.LogicalActivity);
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.RoomId);
            return lineCsv.ToString();
        }

        private static string ToCsvEventLine(this IEventDataUnknown eventData)
        {
            var lineCsv = new System.Text.StringBuilder();
            lineCsv.Append(eventData.Id);
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.StartTime);
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.EndTime);
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.Duration);
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.PreviousDeviceId);
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.PreviousLogicalLocation);
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.PreviousLogicalActivity);
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.PreviousRoomId);
            return lineCsv.ToString();
        }
        private static string ToCsvEventLine(this IEventDataOutOfHome eventData)
        {
            var lineCsv = new System.Text.StringBuilder();
            lineCsv.Append(eventData.Id);
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.StartTime);
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.EndTime);
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.Duration);
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.LogicalLocation);
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.LogicalActivity);
            return lineCsv.ToString();
        }

        private static string ToCsvEventLine(this IEventDataLost eventData)
        {
            var lineCsv = new System.Text.StringBuilder();
            lineCsv.Append(eventData.Id);
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.StartTime);
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.EndTime);
            lineCsv.Append(_sp);
            lineCsv.Append(eventData.Duration);
            return lineCsv.ToString();
        }

        /// <summary>
        /// The cast makes the call bind to the IEventData overload; without it, overload resolution
        /// would pick this same method and it would call itself without end.
        /// </summary>
        private static string ToCsvEventLine(this IClusterData clusterData)
        {
            var lineCsv = new System.Text.StringBuilder();
            lineCsv.Append(((IEventData)clusterData).ToCsvEventLine());
            lineCsv.Append(_sp);
            // Appended after the event fields, matching the extra last column that
            // GetClusterHeaderLine adds.
            lineCsv.Append(clusterData.MinmumDurationMinute);
            return lineCsv.ToString();
        }

        /// <summary>
        /// Lists the nine column names in the order ToCsvEventLine(IEventData) writes its values.
        /// </summary>
        private static string GetEventHeaderLine()
        {
            var headerCsv = new System.Text.StringBuilder();
            headerCsv.Append("Id");
            headerCsv.Append(_sp);
            headerCsv.Append("DeviceId");
            headerCsv.Append(_sp);
            headerCsv.Append("DeviceLabel");
            headerCsv.Append(_sp);
            headerCsv.Append("StartTime");
            headerCsv.Append(_sp);
            headerCsv.Append("EndTime");
            headerCsv.Append(_sp);
            headerCsv.Append("Duration");
            headerCsv.Append(_sp);
            headerCsv.Append("LogicalLocation");
            headerCsv.Append(_sp);
            headerCsv.Append("LogicalActivity");
            headerCsv.Append(_sp);
            headerCsv.Append("RoomId");
            return headerCsv.ToString();
        }

        /// <summary>
        /// Reuses the event header and adds one column, giving ten names that line up with the rows
        /// built by ToCsvEventLine(IClusterData).
        /// </summary>
        private static string GetClusterHeaderLine()
        {
            var headerCsv = new System.Text.StringBuilder();
            headerCsv.Append(GetEventHeaderLine());
            headerCsv.Append(_sp);
            headerCsv.Append("MinmumDurationMinute");
            return headerCsv.ToString();

        }
    }

}
