/*
 * Computes a patient's activity level over the last hour as a percentage.
 * GetActivityLevelPercentage resolves a data manager from the IoC container and fetches last-hour
 * activity records using a time from the time zone handler. It stores both on properties, and
 * CallConvStd then reads them, so EligiblePosaRecords must be set before CallConvStd runs.
 * CallConvStd clips each record to the hour ending at the local now and changes the records in
 * place. It then merges overlapping intervals in start order and scales the total active time so
 * that 60 minutes maps to 100.
 */
using BL.Reports.AdlProDayStoryReport;
using System;
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.AOP.Reports;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Helpers;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Reports;
using WeR.Infrastructure.Interfaces.TimeZone;


namespace BL.Reports.ActivityLevelReport
{
    public class ActivityLevelReport : IActivityLevelReport
    {
        private readonly ITimeZoneEventHandler _timeZoneEventHandler;
        private IReportActivityLevelExpressAdl _reportsPosaDataManager;
        /// <summary>
        /// Shared state between the two methods: GetActivityLevelPercentage fills it and
        /// CallConvStd clips its records in place before summing them.
        /// </summary>
        private List<IPanelPoSABaseDataAdl> _eligiblePosaRecords;
        public IReportActivityLevelExpressAdl ReportsPosaDataManager
        {
            [ReadMode]
            get
            {
                return _reportsPosaDataManager;
            }
            [WriteMode]
            set
            {
                _reportsPosaDataManager = value;
            }
        }
        public List<IPanelPoSABaseDataAdl> EligiblePosaRecords
        {
            [ReadMode]
            get
            {
                return _eligiblePosaRecords;
            }
            [WriteMode]
            set
            {
                _eligiblePosaRecords = value;
            }
        }

        public ActivityLevelReport(ITimeZoneEventHandler timeZoneEventHandler)
        {
            _timeZoneEventHandler = timeZoneEventHandler;
        }
        /// <summary>
        /// Return a latest activity level percentage based on the time during the last hour where patient is active
        /// </summary>
        /// <param name="PatientId">The patient to calculate the activity level for</param>
        /// <returns>Latest Activity Level percentage with minimum 0 value</returns>
        [UsageRelatedLog]
        public float GetActivityLevelPercentage(int PatientId)
        {
            float latestActivityPercentage = 0;
            try
            {
                ReportsPosaDataManager = IocManager.Instance.Resolve<IReportActivityLevelExpressAdl>();

                // The time from the time zone handler only shapes the data query; the clipping
                // window in CallConvStd comes from DateTimeService's local clock instead.
                var patientTime = _timeZoneEventHandler.HandleEventTimeZoneByPatientId(PatientId);
                EligiblePosaRecords = ReportsPosaDataManager.GetLastHourActivity(PatientId, patientTime);
                latestActivityPercentage = CallConvStd();
            }
            catch (Exception exception)
            {
                // A bare throw rethrows with the original stack trace, so callers see the same
                // exception.
                throw;
            }
            return latestActivityPercentage;
        }

        /// <summary>
        /// return the activity percentage of the last hour, based on the time covered by the eligible records.
        /// scale: 60 active minutes => 100 percent
        /// </summary>
        public float CallConvStd()
        {
            float latestActivityPercentage = 0;

            try
            {
                DateTime currNowDate = DateTimeService.Get(DateTimeProviderTypeEnum.Local).Value;
                // The window is the hour ending now; for example, at 10:30 it runs from 09:30 to
                // 10:30.
                DateTime preNowDate = currNowDate.AddHours(-1);
                DateTime currStart = currNowDate;

                DateTime currEnd = currNowDate;
                var firstRangeSeen = false;
                var timeActiveInSeconds = 0.0;
                //normalize date ranges to be in bounderies of last hour
                foreach (var posa in this.EligiblePosaRecords)
                {
                    // A record with both bounds is clamped into the window; for example, 09:10 to
                    // 11:00 becomes 09:30 to 10:30 when now is 10:30.
                    if (posa.Started.HasValue && posa.Ended.HasValue)
                    {
                        posa.Started = posa.Started < preNowDate ? preNowDate : posa.Started;
                        posa.Ended = posa.Ended > currNowDate ? currNowDate : posa.Ended;
                    }

                    // An open record with no end is treated as still active up to now.
                    if (posa.Started.HasValue && !posa.Ended.HasValue)
                    {
                        posa.Started = posa.Started < preNowDate ? preNowDate : posa.Started;
                        posa.Ended = currNowDate;
                    }

                    // A record with no start is treated as active from the start of the window.
                    if (!posa.Started.HasValue && posa.Ended.HasValue)
                    {
                        posa.Started = preNowDate;
                        posa.Ended = posa.Ended > currNowDate ? currNowDate : posa.Ended;
                    }
                }

                //calculate time diviaono ranges
                foreach (var posa in this.EligiblePosaRecords.OrderBy(o => o.Started)
                    .ThenBy(o => o.Ended))
                {
                    // The first record seeds the merged range and contributes its full length.
                    if (!firstRangeSeen)
                    {
                        currStart = posa.Started.Value;
                        currEnd = posa.Ended.Value;
                        firstRangeSeen = true;
                        //initial 
                        timeActiveInSeconds = (posa.Ended - posa.Started).Value.TotalSeconds;
                        continue;
                    }
                    //no overlapping
                    if (currEnd < posa.Started)
                    {
                        timeActiveInSeconds += (posa.Ended - posa.Started).Value.TotalSeconds;
                        currStart = posa.Started.Value;
                        currEnd = posa.Ended.Value;
                        continue;
                    }
                    //overlapping
                    if (currStart <= posa.Started)
                    {
                        //extends beyond the current range
                        if (currEnd < posa.Ended)
                        {
                            timeActiveInSeconds += (posa.Ended - currEnd).Value.TotalSeconds;
                            currEnd = posa.Ended.Value;
                        }

                        continue;
                    }

                }
                // The factor is 100/60 percent per active minute, so 45 merged minutes give 75 and
                // 60 minutes give 100.
                latestActivityPercentage = (float)(((1.6666666666666667) * TimeSpan.FromSeconds(timeActiveInSeconds).TotalMinutes));
            }
            catch (Exception exception)
            {
                throw;
            }
            return latestActivityPercentage;
        }
    }
}
