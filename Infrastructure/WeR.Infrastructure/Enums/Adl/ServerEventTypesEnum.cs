namespace WeR.Infrastructure.Enums.Adl
{
    /// <summary>
    /// The kind of a server event.
    /// </summary>
    public enum ServerEventTypesEnum
    {
        ApplicationPanic,
        ApplicationStatus,
        AwakeAndWell,
        EpaNotWorn,
        Fall,
        KeepAlive,
        LowBattery,
        MobileApplicationBleStatusEvent,
        MobileApplicationLocationStatus,
        MobileApplicationStatus,
        MobileApplicationStatusEvent,
        MobileApplicationStatusServerEvent,
        MobileBLEStatus,
        MobileBLEStatusEvent,
        MobileLocationServicesStatusServerEventType,
        MobilePhoneNumberProvisioningFail,
        PairedDeviceBatteryOk,
        PairedDeviceBatteryStatus,
        PairedDeviceBatteryStatusServerEvent,
        PairedDeviceBatteryStatusServerEventType,
        PairedDeviceCommunicationLost,
        PairedDeviceCommunicationOk,
        PairedDeviceKeepAliveReceived,
        PairedDeviceKeepAliveServerEvent,
        PairedDeviceKeepAliveStatus,
        PairedDeviceLowBattery,
        Panic,
        WatchStatusServerEventType,
        eLowBatteryServerEvent,
        ePanicServerEvent
    }
}
