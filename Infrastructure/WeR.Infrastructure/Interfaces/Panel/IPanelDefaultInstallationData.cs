using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// A device a panel of a package starts with.
    /// </summary>
    public interface IPanelDefaultInstallationData
    {
        ActvtTypes ActivityType { get; set; }
        string Label { get; set; }
    }
}
