namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// The kind of a panic alarm.
    /// </summary>
    public enum PanicType
    {
        Panic
    }
}
