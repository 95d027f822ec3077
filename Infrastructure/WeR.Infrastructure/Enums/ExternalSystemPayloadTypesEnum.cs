namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// The source format of an external system event.
    /// </summary>
    public enum ExternalSystemPayloadTypesEnum
    {
        Kafka,
        Pers
    }
}
