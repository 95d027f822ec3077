using System.Collections.Generic;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// Checks configurations for a panel; the types of the invalid ones, null when all are valid.
    /// </summary>
    public interface IPanelConfigurationsValidator
    {
        IList<PanelConfigurationTypes> Validate(int panelId, PanelConfigurationCollection panelConfigurations);
    }
}
