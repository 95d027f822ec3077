using System;

namespace WeR.Infrastructure.Reports
{
    /// <summary>
    /// Whose steps a step-count report counts, and over which days.
    /// </summary>
    public interface IStepCountReportFilter
    {
        int PatientId { get; set; }
        DateTime FromDate { get; set; }
        DateTime TillDate { get; set; }
    }
}
