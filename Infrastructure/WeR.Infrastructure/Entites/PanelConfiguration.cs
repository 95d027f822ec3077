using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Entites
{
    /// <summary>
    /// One configuration item of a panel and its value.
    /// </summary>
    public class PanelConfiguration
    {
        public PanelConfigurationTypes PanelConfigurationType { get; set; }
        public object PanelConfigurationValue { get; set; }

        public override string ToString() => $"{PanelConfigurationType}={PanelConfigurationValue}";
    }
}
