namespace BL.Analysis.ProcessTypes
{
    public partial class UpdateAnalysisConstants
    {
        /// <summary>
        /// 1: HistogramCls counts the days of its whole window at each update; otherwise only those of its update interval.
        /// </summary>
        public const int iSaveInterval = 1;
    }
}
