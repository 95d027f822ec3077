namespace WeR.Infrastructure.Enums.Adl
{
    /// <summary>
    /// The activity type of a day-story device (staff and resident tags are detections, not activities).
    /// </summary>
    public enum ActivityType
    {
        Staff,
        Resident
    }
}
