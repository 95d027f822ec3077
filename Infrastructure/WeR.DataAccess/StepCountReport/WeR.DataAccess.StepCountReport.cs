// Types of WeR.DataAccess.StepCountReport that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Reports;
using WeR.Infrastructure.Reports;

namespace WeR.DataAccess.StepCountReport
{
    /// <summary>
    /// Declares no members, so IDevice must require none. StepCountReport and StepCountReportOption
    /// below are empty in the same way.
    /// </summary>
    public class Device : IDevice
    {
    }

    public class StepCountReport : IStepCountReport
    {
    }

    public class StepCountReportData : IStepCountReportData
    {
        /// <summary>
        /// Step totals keyed by date; null until a caller sets it.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.DateTime, int> StepsPerDays { get; set; }
    }

    public class StepCountReportOption : IStepCountReportOption
    {
    }
}
