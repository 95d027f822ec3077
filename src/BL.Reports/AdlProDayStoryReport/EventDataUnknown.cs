/*
 * Holds the state recorded before an event of unknown type: the previous device, room, logical
 * location and logical activity. The four values are exposed through the IEventDataUnknown
 * interface. The base class's hooks use that interface to copy them in from another item or out to
 * a clone, so any object implementing IEventDataUnknown can be read or written.
 */
using MvcAdlApi.NewCode.Enum;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

namespace BL.Reports.AdlProDayStoryReport
{
    public class EventDataUnknown : EventDataBase<IEventDataUnknown>, IEventDataUnknown
    {
        private int m_previousDeviceId;

        public int PreviousDeviceId
        {
            get { return m_previousDeviceId; }
            set { m_previousDeviceId = value; }
        }
        private ActvtTypes m_previousLogicalLocation;

        public ActvtTypes PreviousLogicalLocation
        {
            get { return m_previousLogicalLocation; }
            set { m_previousLogicalLocation = value; }
        }
        private LogicalActivityTypesEnum m_previousLogicalActivity;

        public LogicalActivityTypesEnum PreviousLogicalActivity
        {
            get { return m_previousLogicalActivity; }
            set { m_previousLogicalActivity = value; }
        }
        private int m_previousRoomId;

        public int PreviousRoomId
        {
            get { return m_previousRoomId; }
            set { m_previousRoomId = value; }
        }

        /// <summary>
        /// Gives the base class a blank object of this concrete type to receive copied data.
        /// </summary>
        protected override IEventDataUnknown GetNewInstance()
        {
            return new EventDataUnknown();
        }

        /// <summary>
        /// Copies only the four previous-state values; fields held by the base class are not
        /// handled here.
        /// </summary>
        protected override void LoadDataInternal(IEventDataUnknown item)
        {
            PreviousDeviceId = item.PreviousDeviceId;
            PreviousLogicalLocation = item.PreviousLogicalLocation;
            PreviousLogicalActivity = item.PreviousLogicalActivity;
            PreviousRoomId = item.PreviousRoomId;
        }

        /// <summary>
        /// Mirrors LoadDataInternal in the other direction, so a new field must be added to both
        /// methods and the interface.
        /// </summary>
        protected override void CloneInternal(IEventDataUnknown cloneItem)
        {
            cloneItem.PreviousDeviceId = PreviousDeviceId;
            cloneItem.PreviousLogicalLocation = PreviousLogicalLocation;
            cloneItem.PreviousLogicalActivity = PreviousLogicalActivity;
            cloneItem.PreviousRoomId = PreviousRoomId;
        }
    }
}
