/*
 * Holds the patient id and date range that filter a step count report.
 */
namespace BL.Reports.StepCountReport
{
    #region DTO
    public class StepCountReportFilter : WeR.Infrastructure.Reports.IStepCountReportFilter
    {
        #region Ctor
        /// <summary>
        /// Leaves PatientId at 0 and both dates at DateTime.MinValue until they are set.
        /// </summary>
        public StepCountReportFilter()
        {

        }
        #endregion Ctor

        public int PatientId { get; set; }
        public System.DateTime FromDate { get; set; }
        public System.DateTime TillDate { get; set; }
    }
    #endregion DTO
}
