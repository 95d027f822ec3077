using WeR.Infrastructure.Enums.Adl;

namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// A mobile application's Bluetooth status.
    /// </summary>
    public interface IMobileBLEStatusServerEvent : IServerEvent, IServerEventStateChanging
    {
        BluetoothStatusTypes BleServicesStatus { get; set; }
    }
}
