using System.Collections.Generic;

namespace WeR.Infrastructure.Entites.ADL
{
    /// <summary>
    /// Narrows the devices of an account: only devices of the given families when any are given.
    /// </summary>
    public class AdlDevicesFilter
    {
        public List<int> DeviceFamilyTypes { get; set; }
    }
}
