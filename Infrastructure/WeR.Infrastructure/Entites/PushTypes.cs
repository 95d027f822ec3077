namespace WeR.Infrastructure.Entites
{
    /// <summary>
    /// The push service a mobile application is reached through.
    /// </summary>
    public enum PushTypes
    {
        Default,
        Adapter,
        Apns,
        AppleFeedbackService,
        Fcm,
        Iphone,
        Pushy
    }
}
