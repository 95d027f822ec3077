namespace WeR.Infrastructure.Enums.Adl
{
    /// <summary>
    /// The Bluetooth status of a mobile application.
    /// </summary>
    public enum BluetoothStatusTypes
    {
        Invalid,
        Off,
        BleOn,
        Enabled
    }
}
