/*
 * Serves step-count report requests by passing the filter to the injected ADL panels data manager
 * and returning its data unchanged.
 */
using PostSharp.Aspects;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Reports;

namespace BL.Reports.StepCountReport
{
    public class StepCountHandler : IStepCountHandler
    {
        private readonly IPanelsDataManagerAdl _panelsDataManagerAdl;

        public StepCountHandler(IPanelsDataManagerAdl panelsDataManagerAdl)
        {
            _panelsDataManagerAdl = panelsDataManagerAdl;
        }

        /// <summary>
        /// Does no checks or transformation of its own; whatever the data manager returns,
        /// including null, goes straight back to the caller.
        /// </summary>
        public IStepCountReportData GetStepCountReport(IStepCountReportFilter stepCountReportFilter)
        {
            IStepCountReportData result = null;

            result = _panelsDataManagerAdl.GetStepCount(stepCountReportFilter);

            return result;
        }
    }
}
