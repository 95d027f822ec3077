namespace WeR.Infrastructure.Communication.EventUploader
{
    /// <summary>
    /// A transmitter class of the event uploader.
    /// </summary>
    public class EupTransmitterDto
    {
        public int Id { get; set; }
        public string ClassName { get; set; }
    }
}
