namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// The result of one batch job for the panel command manager.
    /// </summary>
    public interface IPanelCommandManagerStateHandleResultItem
    {
        int PanelId { get; set; }
        string AccountNumber { get; set; }
        void ResultFromStateConditionMatchResult(BatchFileStateDataConditionMatchResult result);
    }
}
