/*
 * ClusterData extends EventData with a minimum-duration check, an ISpan value, an association id
 * and the original start and end times. An instance is filled either from another cluster, copying
 * its cluster fields, or from a plain event plus a minimum and an ISpan, in which case the event's
 * current times become the original times. Cloning works through the base class: GetNewInstance
 * supplies a ClusterData and CloneInternal copies the cluster fields onto it.
 */
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

namespace BL.Reports.AdlProDayStoryReport
{

    public class ClusterData : EventData, IClusterData
    {
        private int minmumDurationMinute;

        public int MinmumDurationMinute
        {
            get { return minmumDurationMinute; }
            set { minmumDurationMinute = value; }
        }

        /// <summary>
        /// True only when Duration has a value of at least MinmumDurationMinute minutes; for
        /// example, 30 minutes against a minimum of 20 passes, and a null Duration always fails.
        /// </summary>
        public bool IsWithinMinimumDurationRequierment
        {
            get
            {

                if (this.Duration != null)
                    return this.Duration.Value.TotalMinutes >= this.MinmumDurationMinute;
                else
                    return false;

            }
        }

        private double _ispan;

        public double ISpan
        {
            get { return _ispan; }
            set { _ispan = value; }
        }

        private System.Nullable<System.Guid> _associationId;

        public System.Nullable<System.Guid> AssociationId
        {
            get { return _associationId; }
            set { _associationId = value; }
        }

        private System.DateTime _oirgianlstarttime;

        public System.DateTime OriginalStartTime
        {
            get { return _oirgianlstarttime; }
            set { _oirgianlstarttime = value; }
        }

        private System.Nullable<System.DateTime> _oirgianlendtime;

        public System.Nullable<System.DateTime> OriginalEndTime
        {
            get { return _oirgianlendtime; }
            set { _oirgianlendtime = value; }
        }

        /// <summary>
        /// Fills the copy through the protected LoadCluster overload, so both the base event data
        /// and the cluster fields come from this instance.
        /// </summary>
        public IClusterData CloneClusterData()
        {
            ClusterData clone = new ClusterData();
            clone.LoadCluster(this);
            return clone;
        }


        public ClusterData()
        {

        }

        protected void LoadCluster(IClusterData origin)
        {
            LoadDataInternal(origin);

            this.ISpan = origin.ISpan;

            MinmumDurationMinute = origin.MinmumDurationMinute;
            OriginalStartTime = origin.OriginalStartTime;
            OriginalEndTime = origin.OriginalEndTime;
        }

        /// <summary>
        /// Records the event's current StartTime and EndTime as the original times.
        /// </summary>
        public void LoadCluster(IEventData origin, int minmumDurationMinute, double ispan)
        {
            base.LoadDataInternal(origin);
            ISpan=ispan;
            MinmumDurationMinute=minmumDurationMinute;
            OriginalStartTime = origin.StartTime;
            OriginalEndTime = origin.EndTime;
        }

        /// <summary>
        /// Overriding the base factory makes base cloning produce a ClusterData, so CloneInternal
        /// can cast the new item to IClusterData.
        /// </summary>
        protected override IEventData GetNewInstance()
        {
            return new ClusterData();
        }

        /// <summary>
        /// Copies the cluster fields onto the new item, then lets the base class copy the event
        /// fields.
        /// </summary>
        protected override void CloneInternal(IEventData cloneItem)
        {
            ((IClusterData)cloneItem).ISpan = ISpan;
            ((IClusterData)cloneItem).MinmumDurationMinute = MinmumDurationMinute;
            ((IClusterData)cloneItem).OriginalStartTime = OriginalStartTime;
            ((IClusterData)cloneItem).OriginalEndTime = OriginalEndTime;
            base.CloneInternal(cloneItem);
        }


    }



}
