/*
 * Carries one day-story report result as three settable collections: a string array per activity
 * type, a numeric duration per activity type, and a list of missing-information entries.
 */
using System.Collections.Generic;
using PostSharp.Patterns.Diagnostics;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Extensions;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

namespace BL.Reports.AdlProDayStoryReport
{
    [Log]
    public class AdlProDayStoryReportOutput : IADLProDayStoryReportOutput, IADLDayStoryReportOutputBase
    {
        /// <summary>
        /// None of these fields is given a value here, so each collection stays null until a caller
        /// assigns it and readers should check for null.
        /// </summary>
        Dictionary<ActvtTypes, string[]> _actvtHash;
        Dictionary<ActvtTypes, double> _actvtDurHash;
        List<IDailyReportMissingInformation> _missingInformation;

        public Dictionary<ActvtTypes, string[]> actvtHash
        {
            get { return _actvtHash; }
            set { _actvtHash = value; }
        }
        public Dictionary<ActvtTypes, double> actvtDurHash
        {
            get { return _actvtDurHash; }
            set { _actvtDurHash = value; }
        }
        public List<IDailyReportMissingInformation> missingInformation
        {
            get { return _missingInformation; }
            set { _missingInformation = value; }
        }
    }
}
