/*
 * A low-activity report is itself a list of groups, and each group is a list of rule entries.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.Reports;

namespace WeR.Infrastructure.Reports
{
    public class ResidentLowActivityReport : List<IResidentLowActivityReportGroup>, IResidentLowActivityReport
    {
        public int Sensitivity { get; set; }
        public double Grade { get; set; }
    }
}
