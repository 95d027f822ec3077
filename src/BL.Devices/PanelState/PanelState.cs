using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.Device;

namespace BL.Devices.PanelState
{
    /// <summary>
    /// Contains the state of all devices of a specific panel.
    /// </summary>
    public class PanelState: List<IDeviceState>, IPanelState
    {
        private int _panelId;
        /// <summary>
        /// The panel's devices are the list contents; PanelId only says which panel they belong to.
        /// </summary>
        public int PanelId
        {
            get { return _panelId; }
            set { _panelId = value; }
        }
    }
}
