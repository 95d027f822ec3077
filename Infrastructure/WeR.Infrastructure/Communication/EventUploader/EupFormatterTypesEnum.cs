namespace WeR.Infrastructure.Communication.EventUploader
{
    /// <summary>
    /// What a formatter formats.
    /// </summary>
    public enum EupFormatterTypesEnum
    {
        Event,
        Heartbeat
    }
}
