namespace WeR.Infrastructure.Interfaces.Helpers
{
    /// <summary>
    /// The current time of a kind.
    /// </summary>
    public interface IDateTimeProvider
    {
        DateTimeProviderValue Get(DateTimeProviderTypeEnum dateTimeType);
    }
}
