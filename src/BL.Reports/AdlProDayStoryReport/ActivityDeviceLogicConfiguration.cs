/*
 * Turns rows of a device-configuration data table into configuration objects for the day-story
 * activity logic. The collection parser makes one object per row, in row order, and hands each one
 * to the single-row parser. That parser fills span and duration strictly, and fills the two
 * heuristic volumes only when their text parses.
 */
using System.Collections.Generic;
using System.Data;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

namespace BL.Reports.AdlProDayStoryReport
{
    public class ActivityDeviceLogicConfiguration : IActivityDeviceLogicConfiguration
    {
        private int _deviceId;
        private double _iSpan;
        private int _minimalDuration;
        /// <summary>
        /// The heuristic volumes stay null when the row's column text is not an integer.
        /// </summary>
        private int? _lowHeurisitcVolume;
        private int? _midHeurisitcVolume;

        public int DeviceId { get => _deviceId; set => _deviceId = value; }
        public double ISpan { get => _iSpan; set => _iSpan = value; }
        public int MinimalDuration { get => _minimalDuration; set => _minimalDuration = value; }
        public int? LowHeurisitcVolume { get => _lowHeurisitcVolume; set => _lowHeurisitcVolume = value; }
        public int? MidHeurisitcVolume { get => _midHeurisitcVolume; set => _midHeurisitcVolume = value; }

        public static ActivityDeviceLogicConfiguration[] ParseDeviceConfigurationDataRows(DataRowCollection rows)
        {
            var list = new List<ActivityDeviceLogicConfiguration>();

            // An empty row collection yields an empty array, not null.
            for (int i = 0; i < rows.Count; i++)
            {
                var row = rows[i];

                var activityDeviceLogicConfiguration = new ActivityDeviceLogicConfiguration();

                ParseDeviceConfigurationDataRow(row, activityDeviceLogicConfiguration);

                list.Add(activityDeviceLogicConfiguration);
            }

            return list.ToArray();
        }

        public static void ParseDeviceConfigurationDataRow(DataRow row, ActivityDeviceLogicConfiguration obj)
        {
            // A missing column or non-numeric text in any of the three required columns throws, so
            // one bad row aborts the whole collection parse.
            obj.DeviceId = int.Parse(row["iDevId"].ToString());
            // Span is stored as a double, but its column must hold whole-number text; text such as
            // 1.5 makes int.Parse throw.
            obj.ISpan = int.Parse(row["iSpan"].ToString());
            obj.MinimalDuration = int.Parse(row["iMinDuration"].ToString());

            int temp;
            if (int.TryParse(row["iActvtVolHeuristicMid"].ToString(), out temp))
            {
                obj.MidHeurisitcVolume = temp;
            }

            if (int.TryParse(row["iActvtVolHeuristicLow"].ToString(), out temp))
            {
                obj.LowHeurisitcVolume = temp;
            }
        }
    }
}
