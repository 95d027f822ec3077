namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// A configuration item of a panel.
    /// </summary>
    public enum PanelConfigurationTypes
    {
        OnPhaseArmingExitDelayTime,
        VirtualPersonalOnPhaseArmingExitDelayTime
    }
}
