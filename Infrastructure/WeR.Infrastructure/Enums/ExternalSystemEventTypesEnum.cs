namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// The kind of an event from an external system (Kafka, PERS); the event factory resolves by its name.
    /// </summary>
    public enum ExternalSystemEventTypesEnum
    {
        Unknown,
        EHCP,
        Panic,
        PanelPowerSupplyFailure,
        Arm,
        CameraMD,
        CarbonMonoxide,
        DoorSensor,
        FloodSensor,
        GlassBreakDetector,
        MotionDetector,
        SmokeDetector,
        WindowSensor,
        DoorsSensor,
        FailureLoop,
        DetectLoop,
        FloodDetectionSensorAlarm,
        GlassBreakDetectionSensorGlassBreakAlarm,
        ALERT_EXTERNAL_AWAY,
        ALERT_EXTERNAL_CAMERA_MD
    }
}
