namespace BL.Reports.StepCountReport
{
    #region DTO
    public class StepCountReportFilter : WeR.Infrastructure.Reports.IStepCountReportFilter
    {
        #region Ctor
        public StepCountReportFilter()
        {

        }
        #endregion Ctor
    }
    #endregion DTO
}
