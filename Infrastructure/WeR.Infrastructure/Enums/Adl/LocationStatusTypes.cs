namespace WeR.Infrastructure.Enums.Adl
{
    /// <summary>
    /// The location-services status of a mobile application.
    /// </summary>
    public enum LocationStatusTypes
    {
        NONE,
        Off,
        Enables,
        PERMISSION_ALLOWED
    }
}
