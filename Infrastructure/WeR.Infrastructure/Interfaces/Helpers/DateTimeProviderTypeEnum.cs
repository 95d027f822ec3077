namespace WeR.Infrastructure.Interfaces.Helpers
{
    /// <summary>
    /// Which clock a time is read from.
    /// </summary>
    public enum DateTimeProviderTypeEnum
    {
        Default,
        Local,
        Now,
        PanelTime,
        PanelUtcTime
    }
}
