// Types of BL.PanelDetections.DataLost that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Api;

namespace BL.PanelDetections.DataLost
{
    public class PanelDataLostPeriod : IDataLostPeriod
    {
    }
}
