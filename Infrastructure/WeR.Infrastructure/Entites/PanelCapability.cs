using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Entites
{
    /// <summary>
    /// One capability of a panel and whether it is on.
    /// </summary>
    public class PanelCapability
    {
        public PanelCapabilities PanelCapabilityType { get; set; }
        public bool Enabled { get; set; }
    }
}
