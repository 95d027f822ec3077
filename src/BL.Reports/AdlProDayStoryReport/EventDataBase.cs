using System;
using WeR.Infrastructure;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;
namespace BL.Reports.AdlProDayStoryReport
{
    public abstract class EventDataBase<TType>: IEventDataBase where TType : IEventDataBase
    {
        private int _Id;
        private DateTime _StartTime;
        private DateTime? _EndTime;
        private DateTime? _StartTimeTrimmed;
        private DateTime? _EndTimeTrimmed;
        protected abstract TType GetNewInstance();
        protected abstract void LoadDataInternal(TType item);
        protected abstract void CloneInternal(TType cloneItem);
        /// <summary>
        /// The id of the event
        /// </summary>
        public int Id { get => _Id; set => _Id = value; }
        /// <summary>
        /// The time that the event started
        /// </summary>
        public DateTime StartTime { get => _StartTime; set => _StartTime = value; }
        /// <summary>
        /// The time that the event ended
        /// </summary>
        public DateTime? EndTime { get => _EndTime; set => _EndTime = value; }
        /// <summary>
        /// The time that the event started trimmed to remove the idle time at the begining of the event
        /// </summary>
        public DateTime? StartTimeTrimmed { get => _StartTimeTrimmed; set => _StartTimeTrimmed = value; }
        /// <summary>
        /// The time that the event ended trimmed to remove the idle time at the end of the event
        /// </summary>
        public DateTime? EndTimeTrimmed { get => _EndTimeTrimmed; set => _EndTimeTrimmed = value; }
        /// <summary>
        /// The duration of the event
        /// </summary>
        public TimeSpan? Duration => EndTime.HasValue ? EndTime.Value - StartTime : null;
        /// <summary>
        /// Trimmmed start time or start time if not trimmed
        /// </summary>
        public DateTime StartTimeCalculated => StartTimeTrimmed ?? StartTime;
        /// <summary>
        /// Trimmmed end time or end time if not trimmed
        /// </summary>
        public DateTime? EndTimeCalculated => EndTimeTrimmed ?? EndTime;
        /// <summary>
        /// The duration trimmed or not
        /// </summary>
        public TimeSpan? CalculatedDuration => EndTimeCalculated.HasValue ? EndTimeCalculated.Value - StartTimeCalculated : null;
        /// <summary>
        /// Clone the BL Object
        /// </summary>
        /// <returns></returns>
        public IEventDataBase Clone()
        {
            TType newItem = GetNewInstance();
            CloneBaseInternal(newItem);
            CloneInternal(newItem);
            return newItem;
        }
        /// <summary>
        /// Clone only the event data base data
        /// </summary>
        protected void CloneBaseInternal(IEventDataBase cloneItem)
        {
            cloneItem.Id = 0;
            cloneItem.StartTime = StartTime;
            cloneItem.EndTime = EndTime;
            cloneItem.StartTimeTrimmed = StartTimeTrimmed;
            cloneItem.EndTimeTrimmed = EndTimeTrimmed;
        }
        /// <summary>
        /// Load only the event data base data
        /// </summary>
        protected void LoadEventDataBaseInternal(IEventDataBase item)
        {
            Id = item.Id;
            StartTime = item.StartTime; 
            EndTime = item.EndTime;
            StartTimeTrimmed = item.StartTimeTrimmed;
            EndTimeTrimmed = item.EndTimeTrimmed;
        }
    }
}
