namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// How severe a resident's system status is.
    /// </summary>
    public enum StatusSeveritiesEnum
    {
        OK,
        CAT_GREEN,
        CAT_YELLOW,
        CAT_RED,
        URGENT,
        CRITICAL
    }
}
