namespace WeR.Infrastructure.Enums.AdlEventModel
{
    /// <summary>
    /// The group an alert belongs to.
    /// </summary>
    public enum eAlertGroupType
    {
        ACTIVITY_ALARM_GROUP,
        ACUTE_ALARM_GROUP,
        AlertCommErrors,
        Button,
        CtlPanel,
        Device,
        Other,
        SOS_GROUP,
        SYSTEM_INFORMATION_GROUP,
        SensorAlarm,
        SensorTrouble,
        TECHNICAL_ALARM_GROUP
    }
}
