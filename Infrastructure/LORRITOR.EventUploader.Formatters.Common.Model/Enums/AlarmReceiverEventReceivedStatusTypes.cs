namespace LORRITOR.EventUploader.Formatters.Common.Model.Enums
{
    /// <summary>
    /// Whether the alarm receiver (the monitoring station) received an event.
    /// </summary>
    public enum AlarmReceiverEventReceivedStatusTypes
    {
        Unknown = 0,
        Received = 1,
        NotReceived = 2
    }
}
