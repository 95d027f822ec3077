using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// The state of all devices of a panel.
    /// </summary>
    public interface IPanelState : IList<IDeviceState>
    {
        int PanelId { get; set; }
    }
}
