namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// A capability a panel may have.
    /// </summary>
    public enum PanelCapabilities
    {
    }
}
