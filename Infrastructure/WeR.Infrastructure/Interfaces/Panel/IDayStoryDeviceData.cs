/*
 * One device's share of a day story: its id, activity and hardware types, and PoSA and raw
 * activity records.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Adl;

namespace WeR.Infrastructure.Interfaces.Panel
{
    public interface IDayStoryDeviceData
    {
        int DeviceId { get; set; }
        ActvtTypes ActivityType { get; set; }
        AdlHardwareDeviceTypeEnum HardwareDeviceType { get; set; }
        List<IPanelPoSABaseDataAdl> PoSAData { get; set; }
        List<IRawActivityRecord> ActivityData { get; set; }
    }
}
