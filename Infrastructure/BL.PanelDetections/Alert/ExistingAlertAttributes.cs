using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.PanelDetections.Alert
{
    /// <summary>An alert already recorded: its row in ActvtAlrtStsTbl.</summary>
    public class ExistingAlertAttributes : IExistingAlertAttributes
    {
        public int AlertId { get; set; }
    }
}
