namespace WeR.Infrastructure.Enums.AdlEventModel
{
    /// <summary>
    /// The group an alert belongs to; 4, the device section, is the one the panel-offline alerts are sent in.
    /// </summary>
    public enum eAlertGroupType
    {
        Device = 4,
        ACTIVITY_ALARM_GROUP,
        ACUTE_ALARM_GROUP,
        AlertCommErrors,
        Button,
        CtlPanel,
        Other,
        SOS_GROUP,
        SYSTEM_INFORMATION_GROUP,
        SensorAlarm,
        SensorTrouble,
        TECHNICAL_ALARM_GROUP
    }
}
