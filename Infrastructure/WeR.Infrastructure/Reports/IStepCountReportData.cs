using System;
using System.Collections.Generic;

namespace WeR.Infrastructure.Reports
{
    /// <summary>
    /// A step-count report: the steps of each day that has any.
    /// </summary>
    public interface IStepCountReportData
    {
        Dictionary<DateTime, int> StepsPerDays { get; set; }
    }
}
