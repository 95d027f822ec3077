using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.JsonEntities;

namespace WeR.Infrastructure.Entites.Account
{
    /// <summary>
    /// The outcome of registering an account or pairing a phone to it.
    /// </summary>
    public class ActionForAccountResult
    {
        public IDeviceAdl DeviceAdl { get; set; }
        public string AccountNumber { get; set; }
        public ResponseCode ResponseCode { get; set; }
    }
}
