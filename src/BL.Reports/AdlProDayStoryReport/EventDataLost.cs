/*
 * Holds the details of a data-loss period in the ADL day story report: its row type and the
 * device, room, logical location and logical activity recorded before the gap. The shared event
 * behaviour comes from EventDataBase, and this class supplies three hooks for it: creating a blank
 * instance, loading fields from another IEventDataLost, and copying its own fields onto a clone.
 */
using System;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

namespace BL.Reports.AdlProDayStoryReport
{
    public class EventDataLost : EventDataBase<IEventDataLost>, IEventDataLost
    {
        private DataLostPeriodTypes rowType;
        private int? prevDeviceId;
        private ActvtTypes prevLocation;
        private MvcAdlApi.NewCode.Enum.LogicalActivityTypesEnum prevLogicalActivity;
        private int? prevRoomId;

        public DataLostPeriodTypes RowType { get => rowType; set => rowType = value; }
        public int? PreviousDeviceId { get => prevDeviceId; set => prevDeviceId = value; }
        public ActvtTypes PreviousLogicalLocation { get => prevLocation; set => prevLocation = value; }
        public MvcAdlApi.NewCode.Enum.LogicalActivityTypesEnum PreviousLogicalActivity { get => prevLogicalActivity; set => prevLogicalActivity = value; }
        public int? PreviousRoomId { get => prevRoomId; set => prevRoomId = value; }
        /// <summary>
        /// Returns a blank EventDataLost as IEventDataLost, giving the generic base a concrete
        /// object of this type to fill.
        /// </summary>
        protected override IEventDataLost GetNewInstance()
        {
            return new EventDataLost();
        }
        /// <summary>
        /// Copies the five lost-data fields from item into this object; a field added to the class
        /// must also be added here and in CloneInternal, or it is silently dropped.
        /// </summary>
        protected override void LoadDataInternal(IEventDataLost item)
        {
            RowType = item.RowType;
            PreviousDeviceId = item.PreviousDeviceId;
            PreviousLogicalLocation = item.PreviousLogicalLocation;
            PreviousLogicalActivity = item.PreviousLogicalActivity;
            PreviousRoomId = item.PreviousRoomId;
        }
        /// <summary>
        /// The reverse of LoadDataInternal: writes this object's five fields onto cloneItem, which
        /// the caller supplies already created.
        /// </summary>
        protected override void CloneInternal(IEventDataLost cloneItem)
        {
            cloneItem.RowType = RowType;
            cloneItem.PreviousDeviceId = PreviousDeviceId;
            cloneItem.PreviousLogicalLocation = PreviousLogicalLocation;
            cloneItem.PreviousLogicalActivity = PreviousLogicalActivity;
            cloneItem.PreviousRoomId = PreviousRoomId;
        }
    }
}
