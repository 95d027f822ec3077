namespace ServiceBroker.Infrastructure.Enums
{
    /// <summary>
    /// What a server message carries; a consumer picks the payload's handler by it.
    /// </summary>
    public enum ServerMessageTypes
    {
        HealthCare,
        Bumblebee,
        EupSubscriberManagerInternalServerMessagePayload,
        ALERT_MESSAGE_TYPE,
        ALERT_MESSAGE_RT_PROC_TYPE,
        ALERT_MESSAGE_MANUAL,
        AlertNotificationHandler,
        PushNotificationPanelDispatch,
        PushNotificationFeedback,
        ClientUpdateTestGsmReceiption,
        ClientUpdateTestModeStatusStart,
        ClientUpdateTestModeStatusEnd,
        ClientUpdateTestDeviceDetection
    }
}
