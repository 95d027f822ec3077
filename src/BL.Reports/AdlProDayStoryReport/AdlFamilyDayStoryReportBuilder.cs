/*
 * Builds a patient's day story for a date range. It fetches the patient's devices, out-of-home
 * data, PoSA records and raw activities from the data manager, then gives each device the records
 * that match both its activity type and device id. The panel's current time is added last from the
 * time-zone handler.
 */
using System;
using System.Linq;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;
using WeR.Infrastructure.Interfaces.TimeZone;
using WeR.Infrastructure.Interfaces.Reports;
using PostSharp.Patterns.Diagnostics;

namespace BL.Reports.AdlProDayStoryReport
{
    public class AdlFamilyDayStoryReportBuilder : IAdlFamilyDayStoryReportBuilder
    {
        private readonly IReportDayStoryAdl _reportsPosaDataManager;
        protected readonly ITimeZoneEventHandler TimeZoneEventHandler;

        public AdlFamilyDayStoryReportBuilder(IReportDayStoryAdl reportsPosaDataManager, ITimeZoneEventHandler timeZoneEventHandler )
        {
            _reportsPosaDataManager = reportsPosaDataManager;
            TimeZoneEventHandler=timeZoneEventHandler;
        }

        [Log]
        public IDayStoryResult Build(int patientId, int panelId, DateTime reportFromDate, DateTime reportTillDate)
        {
            // The result comes from the global IoC container rather than the constructor, so the
            // registered implementation decides its concrete type.
            IDayStoryResult dayStoryResult =
                WeR.Infrastructure.Infrastructure.Ioc.IocManager.Instance.Resolve<IDayStoryResult>();
            dayStoryResult.Devices = _reportsPosaDataManager.GetDevices(patientId);
            dayStoryResult.OutOfHomeData = _reportsPosaDataManager.GetOutOfHome(
                patientId,
                reportFromDate,
                reportTillDate);

            var poSAs = _reportsPosaDataManager.GetPoSA(
                patientId,
                reportFromDate,
                reportTillDate);
            // Only this query receives panelId; the other fetches are scoped by patient and dates
            // alone.
            var rawActivities = _reportsPosaDataManager.GetRawActivities(
                patientId,
                reportFromDate,
                reportTillDate,
                panelId);

            // Records matching no device are dropped, and a device with no matches gets an empty
            // list. Each device rescans both full lists.
            foreach (var device in dayStoryResult.Devices)
            {
                device.PoSAData =
                    poSAs
                        .Where(o => o.ActivityType == device.ActivityType && o.DeviceId == device.DeviceId).ToList();
                device.ActivityData =
                    rawActivities
                        .Where(o => o.ActivityType == device.ActivityType && o.DeviceId == device.DeviceId)
                        .ToList();
            }

            // The panel time is looked up by patient id only.
            var timeInfo = TimeZoneEventHandler.HandleEventTimeZoneByPatientId(patientId);
            dayStoryResult.CurrentPanelTime = timeInfo.PanelTime;

            return dayStoryResult;
        }
    }
}
