namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// Sets a new panel's default devices, alert thresholds and rules for one service package.
    /// </summary>
    public interface IPanelDefaultAlertThreshold
    {
        void GenerateDefaults(int panelId);
        void ResetRules(int panelId);
    }
}
