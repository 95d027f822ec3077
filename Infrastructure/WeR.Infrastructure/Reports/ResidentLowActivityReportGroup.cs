/*
 * One group of a low-activity report, a list of rule entries numbered by Index.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.Reports;

namespace WeR.Infrastructure.Reports
{
    public class ResidentLowActivityReportGroup : List<IResidentLowActivityReportGroupInfo>, IResidentLowActivityReportGroup
    {
        public int Index { get; set; }
    }
}
