/*
 * Turns a mobile app's Bluetooth LE status report into an alert message, and decides whether
 * another reported status flips the services between on and off. GetAlertMessage builds on the
 * base alert with a result object and two attributes, all resolved from the IoC container. Every
 * part reads BleServicesStatus, so it should be set before the alert is built. Only Enabled counts
 * as on.
 */
using LORRITOR.Zeus.Core.Models;
using System;
using WeR.Infrastructure.Constants.EventBase;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;
using WeR.Infrastructure.Interfaces.ServerEvent;
using WeR.Infrastructure.Models.ServerEvent;

namespace BL.Parsing;

[Serializable]
public class MobileBleStatusServerEvent : ServerEventBase, IMobileBLEStatusServerEvent
{
    private string deviceId;
    private BluetoothStatusTypes bluetoothStatusTypes;

    public BluetoothStatusTypes BleServicesStatus
    {
        get
        {
            return bluetoothStatusTypes;
        }
        set
        {
            bluetoothStatusTypes = value;
        }
    }

    public override ServerEventTypesEnum EventType => ServerEventTypesEnum.MobileBLEStatus;

    public string MobileDeviceIdentifier
    {
        get
        {
            return deviceId;
        }
        set
        {
            deviceId = value;
        }
    }

    public IAlertMsg GetAlertMessage()
    {
        // Starts from the base alert, then adds the event-specific result and the attributes.
        IAlertMsg alertMsg = base.GetAlertMessage();
        IEHCP_MOBILE_BLE_STATUS_RESULT ieHCP_MOBILE_BLE_STATUS_RESULT = IocManager.Instance.Resolve<IEHCP_MOBILE_BLE_STATUS_RESULT>();
        ieHCP_MOBILE_BLE_STATUS_RESULT.ehcpEvent = EHCP_EVENT.MobileApplicationBleStatus;
        // Side effect: each call overwrites MobileDeviceIdentifier with the inherited DeviceId.
        MobileDeviceIdentifier = DeviceId;
        ieHCP_MOBILE_BLE_STATUS_RESULT.BleServicesStatus = BleServicesStatus;
        alertMsg.SpecificEvent = ieHCP_MOBILE_BLE_STATUS_RESULT;
        IAlertAttributeCollection alertAttributeCollection = FillMobileApplicationBLEServicesAttriubutes();
        alertMsg.AlertAttributes.AddRange(alertAttributeCollection);
        return alertMsg;
    }

    /// <summary>
    /// Parses the name case-insensitively, so Enum.Parse throws on null or unknown text. Either
    /// side being Invalid gives false. Otherwise the result is true only when exactly one side is
    /// Enabled. For example, current Enabled and "enabled" gives false.
    /// </summary>
    public bool IsStateChanging(string enumToCompare)
    {
        BluetoothStatusTypes bluetoothStatusTypes = (BluetoothStatusTypes)Enum.Parse(typeof(BluetoothStatusTypes), enumToCompare, ignoreCase: true);
        if (BleServicesStatus == BluetoothStatusTypes.Invalid || bluetoothStatusTypes == BluetoothStatusTypes.Invalid)
        {
            return false;
        }
        return IsBLEServicesEnable(bluetoothStatusTypes) != IsBLEServicesEnable(BleServicesStatus);
    }

    /// <summary>
    /// Writes the status's database string and its enabled flag ("True" or "False") as two
    /// attributes. AddOrUpdateAttribute lets a repeated key replace the earlier value.
    /// </summary>
    private IAlertAttributeCollection FillMobileApplicationBLEServicesAttriubutes()
    {
        IAlertAttributeCollection alertAttributeCollection = IocManager.Instance.Resolve<IAlertAttributeCollection>();
        INotificationParameter notificationParameter = IocManager.Instance.Resolve<INotificationParameter>();
        notificationParameter.Key = AlertAttributeTypeEnum.MobileApplicationBleStatus;
        notificationParameter.Value = BleServicesStatus.ToDbString();
        alertAttributeCollection.AddOrUpdateAttribute(notificationParameter);
        INotificationParameter notificationParameter2 = IocManager.Instance.Resolve<INotificationParameter>();
        notificationParameter2.Key = AlertAttributeTypeEnum.MobileApplicationBleServicesEnable;
        notificationParameter2.Value = IsBLEServicesEnable(BleServicesStatus).ToString();
        alertAttributeCollection.AddOrUpdateAttribute(notificationParameter2);
        return alertAttributeCollection;
    }

    private static bool IsBLEServicesEnable(BluetoothStatusTypes status)
    {
        return status == BluetoothStatusTypes.Enabled;
    }
}
