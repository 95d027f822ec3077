namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// The result of one batch job for the panel command manager.
    /// </summary>
    public interface IPanelCommandManagerStateHandleResultItem
    {
        int PanelId { get; set; }
        string AccountNumber { get; set; }
        /// <summary>Where the job stands and the answers it rests on.</summary>
        BatchFileStateDataConditionMatchResult Result { get; }
        void ResultFromStateConditionMatchResult(BatchFileStateDataConditionMatchResult result);
    }
}
