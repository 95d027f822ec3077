namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// A device a panel of a package starts with.
    /// </summary>
    public interface IPanelDefaultInstallationData
    {
        string Label { get; set; }
    }
}
