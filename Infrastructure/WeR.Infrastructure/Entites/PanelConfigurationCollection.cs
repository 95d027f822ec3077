using System.Collections.Generic;

namespace WeR.Infrastructure.Entites
{
    /// <summary>
    /// The configuration items of a panel.
    /// </summary>
    public class PanelConfigurationCollection : List<PanelConfiguration>
    {
        public override string ToString() => string.Join(";", this);
    }
}
