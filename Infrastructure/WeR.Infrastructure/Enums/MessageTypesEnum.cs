namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// The channel a notification's destinations are looked up for.
    /// </summary>
    public enum MessageTypesEnum
    {
        SMS,
        EMAIL
    }
}
