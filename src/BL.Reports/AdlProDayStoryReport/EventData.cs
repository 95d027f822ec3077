/*
 * Builds report event records from ADO.NET data rows and copies those records between IEventData
 * instances. ParseEventDataRows walks a DataRowCollection, creating one EventData per row and
 * filling it through ParseDataRow. ParseDataRow reads fixed column names and derives the logical
 * location and activity from the ActvtDevId value. The overrides of the base-class hooks return a
 * fresh instance, copy this class's own fields into another item, and load those fields back from
 * another IEventData.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LORRITOR.TimeZone;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;
using PostSharp.Patterns.Diagnostics;
using PostSharp.Patterns.Threading;
using MvcAdlApi.NewCode.Debug;
using WeR.Infrastructure;
using MvcAdlApi.NewCode.Enum;

namespace BL.Reports.AdlProDayStoryReport
{
    public class EventData : EventDataBase<IEventData>, IEventData
    {
        #region Properties
        [DebuggerCache]
        [RecordException]
        public int DeviceId { get; set; }
        [DebuggerCache]
        [RecordException]
        public ActvtTypes LogicalLocation { get; set; }
        [DebuggerCache]
        [RecordException]
        public LogicalActivityTypesEnum LogicalActivity { get; set; }
        [DebuggerCache]
        [RecordException]
        public int RoomId { get; set; }
        [DebuggerCache]
        [RecordException]
        public string DeviceLabel { get; set; }
        [DebuggerCache]
        [RecordException]
        public int? UnknownLocationThreshold { get; set; }
        #endregion

        #region Constructor
        public EventData()
        {
        }
        #endregion

        /// <summary>
        /// Returns an array in row order with one entry per row; an empty collection gives an empty
        /// array, and any row that fails to parse throws and ends the whole call.
        /// </summary>
        public static EventData[] ParseEventDataRows(DataRowCollection rows)
        {
            List<EventData> result = new List<EventData>();
            for (int i = 0; i < rows.Count; i++)
            {
                EventData eventData = new EventData();
                ParseDataRow(rows[i], eventData);
                result.Add(eventData);
            }
            return result.ToArray();
        }
        /// <summary>
        /// Required columns are read with int.Parse and DateTime.Parse, so missing or non-numeric
        /// text throws FormatException; only EndTime is optional.
        /// </summary>
        public static void ParseDataRow(DataRow row, EventData obj)
        {
            obj.Id = int.Parse(row["ActvtId"].ToString());
            obj.DeviceId = int.Parse(row["ActvtDevId"].ToString());
            obj.StartTime = DateTime.Parse(row["DateTime"].ToString());
            DateTime endTime;
            endTime = new DateTime();
            // When EndTime cannot be parsed, the EndTime already on obj is left unchanged.
            if (DateTime.TryParse(row["EndTime"].ToString(), out endTime))
            {
                obj.EndTime = endTime;
            }
            ActvtTypes actType;
            int parsedInt = int.Parse(row["ActvtDevId"].ToString());
            // Values above 100 map to ActvtTypes.None, so 150 gives None while 5 gives
            // (ActvtTypes)5; Enum.Parse accepts a numeric string even when no named member has
            // that value.
            if (parsedInt > 100)
            {
                actType = ActvtTypes.None;
            }
            else
            {
                actType = (ActvtTypes)Enum.Parse(typeof(ActvtTypes), parsedInt.ToString());
            }
            obj.LogicalLocation = actType;
            obj.LogicalActivity = actType.ToLogical();
            obj.DeviceLabel = row["sLabel"].ToString();
            obj.RoomId = int.Parse(row["iDevRoomId"].ToString());
        }
        #region EventDataBase implemintation
        [DebuggerCache]
        [RecordException]
        protected override IEventData GetNewInstance()
        {
            // Returns a blank EventData so the hook yields this concrete type rather than the
            // interface.
            return new EventData();
        }
        [DebuggerCache]
        [RecordException]
        protected override void CloneInternal(IEventData cloneItem)
        {
            // Copies only the fields declared in this class, including UnknownLocationThreshold,
            // which ParseDataRow never sets.
            cloneItem.DeviceId = this.DeviceId;
            cloneItem.LogicalLocation = this.LogicalLocation;
            cloneItem.DeviceLabel = this.DeviceLabel;
            cloneItem.RoomId = this.RoomId;
            cloneItem.LogicalActivity = this.LogicalActivity;
            cloneItem.UnknownLocationThreshold = this.UnknownLocationThreshold;
        }
        [DebuggerCache]
        [RecordException]
        protected override void LoadDataInternal(IEventData item)
        {
            // Inherited state is loaded first, then the fields declared here.
            LoadEventDataBaseInternal(item);
            this.DeviceId = item.DeviceId;
            this.LogicalLocation = item.LogicalLocation;
            this.DeviceLabel = item.DeviceLabel;
            this.RoomId = item.RoomId;
            this.LogicalActivity = item.LogicalActivity;
            this.UnknownLocationThreshold = item.UnknownLocationThreshold;
        }
        #endregion
    }

}
