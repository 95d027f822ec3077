/*
 * Describes an out-of-home span whose location and activity are fixed constants rather than stored
 * values. The overridden load and clone hooks do nothing because the class keeps no state beyond
 * what it inherits. ConvertToEventData flattens the span into a general EventData.
 */
using MvcAdlApi.NewCode.Enum;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

namespace BL.Reports.AdlProDayStoryReport
{
    public class EventDataOutOfHome : EventDataBase<IEventDataOutOfHome>, IEventDataOutOfHome
    {
        public ActvtTypes LogicalLocation => ActvtTypes.Out_of_home;

        public LogicalActivityTypesEnum LogicalActivity => LogicalActivityTypesEnum.Outside;

        protected override IEventDataOutOfHome GetNewInstance()
        {
            return new EventDataOutOfHome();
        }

        protected override void LoadDataInternal(IEventDataOutOfHome item)
        {
            //No Action
        }

        protected override void CloneInternal(IEventDataOutOfHome cloneItem)
        {
            //No action
        }

        /// <summary>
        /// Copies only the id, the start and end times and the two constant values, so any other
        /// EventData members keep their defaults.
        /// </summary>
        public IEventData ConvertToEventData()
        {
            return new EventData
            {
                Id = Id,
                StartTime = StartTime,
                EndTime = EndTime,
                LogicalLocation = LogicalLocation,
                LogicalActivity = LogicalActivity,

            };
        }        
    }
}
