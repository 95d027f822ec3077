namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// Pairs and unpairs devices of accounts.
    /// </summary>
    public interface IDevicePairingHandler
    {
        void UnpairDeviceFromAccount(string account, IDeviceAdl device, int vendorId, bool sendSMS);
    }
}
