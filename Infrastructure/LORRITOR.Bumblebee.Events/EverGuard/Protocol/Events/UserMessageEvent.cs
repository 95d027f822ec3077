namespace LORRITOR.Bumblebee.Events.EverGuard.Protocol.Events
{
    /// <summary>
    /// A user message (USM) event of a panel; code 801 answers a command.
    /// </summary>
    public class UserMessageEvent
    {
        public int EventCodeId { get; set; }

        public long CommandIdentifier { get; set; }
    }
}
