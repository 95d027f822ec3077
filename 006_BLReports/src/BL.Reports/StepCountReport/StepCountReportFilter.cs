namespace BL.Reports.StepCountReport
{
    #region DTO
    public class StepCountReportFilter
    {
        #region Ctor
        public StepCountReportFilter()
        {

        }
        #endregion Ctor
    }
    #endregion DTO
}
