namespace WeR.Infrastructure.JsonEntities
{
    /// <summary>
    /// The answer to a command sent to a panel.
    /// </summary>
    public class StatusResultWithCommandDetails
    {
        public ResponseCode Response { get; set; }
        public string ResponseDescription { get; set; }
    }
}
