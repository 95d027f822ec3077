namespace WeR.Infrastructure.Enums.Adl
{
    /// <summary>
    /// The kind of a server event; the event classes are registered, created and handled by its name.
    /// </summary>
    public enum ServerEventTypesEnum
    {
        ApplicationPanic,
        ApplicationStatus,
        AwakeAndWell,
        EpaNotWorn,
        Fall,
        LowBattery,
        MobileApplicationLocationStatus,
        MobileBLEStatus,
        MobilePhoneNumberProvisioningFail,
        PairedDeviceBatteryOk,
        PairedDeviceBatteryStatus,
        PairedDeviceCommunicationLost,
        PairedDeviceCommunicationOk,
        PairedDeviceKeepAliveStatus,
        PairedDeviceLowBattery,
        Panic
    }
}
