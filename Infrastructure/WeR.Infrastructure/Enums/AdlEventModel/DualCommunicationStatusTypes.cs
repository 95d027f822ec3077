namespace WeR.Infrastructure.Enums.AdlEventModel
{
    /// <summary>
    /// The dual-communication status of an alert message.
    /// </summary>
    public enum DualCommunicationStatusTypes
    {
        None,
        SINGLE_COMM
    }
}
