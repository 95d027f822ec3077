/*
 * Holds per-cluster report data and missing-information entries and turns them into the UI output.
 * ToReportUiResult keys each cluster's duration and time-cell array by its activity type mapped
 * through ToLocation, then attaches the missing-information list.
 */
using System.Collections.Generic;
using LORRITOR.Zeus.Core.Model;
using MvcAdlApi.NewCode.Enum;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

#pragma warning disable 1591 // disables warnings about missing comments in visibility tags

namespace BL.Reports.AdlProDayStoryReport
{
    public class DailyReportDataCalculated : IDailyReportDataCalculated, IDailyReportDataCalculatedBase
    {
        public List<IDailyReportMissingInformation> MissingInformation { get; set; }
        public IList<IDailyReportData> ReportClusterData { get; set; }

        /// <summary>
        /// Both lists start empty, so calling ToReportUiResult on a fresh instance returns empty
        /// dictionaries rather than failing on null.
        /// </summary>
        public DailyReportDataCalculated()
        {
            MissingInformation = new System.Collections.Generic.List<IDailyReportMissingInformation>();
            ReportClusterData = new System.Collections.Generic.List<IDailyReportData>();
        }

        public IADLDayStoryReportOutputBase ToReportUiResult()
        {
            var result = new AdlProDayStoryReportOutput
            {
                actvtDurHash = new Dictionary<ActvtTypes, double>(),
                actvtHash = new Dictionary<ActvtTypes, string[]>(),
                missingInformation = new List<IDailyReportMissingInformation>()
            };
            foreach (var item in ReportClusterData)
            {
                // Dictionary.Add throws ArgumentException on a repeated key, so every entry in
                // ReportClusterData must map to a distinct ToLocation value.
                result.actvtDurHash.Add(item.LogicalActivityType.ToLocation(), item.Duration);
                result.actvtHash.Add(item.LogicalActivityType.ToLocation(), item.TimeCellArray);
            }

            // This replaces the empty list from the initializer with the same list instance this
            // object holds, not a copy.
            result.missingInformation = MissingInformation;
            return result;
        }
    }
}
